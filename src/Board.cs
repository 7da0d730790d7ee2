using UnityEngine;

/// <summary>
/// Placeholder component; Start and Update do nothing yet.
/// </summary>
public class Board : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
