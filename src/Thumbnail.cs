using UnityEngine;
using UnityEngine.UI;

public class Thumbnail : MonoBehaviour {

    /// <summary>
    /// The fields are assigned in the inspector. The class holds no logic.
    /// </summary>
    public RawImage image;
    public Text name;
    public Text number;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
