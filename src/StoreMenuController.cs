/*
 * Shows and hides the store panel; hiding it also turns the board's touch input back on and drops
 * any traced path.
 */
using UnityEngine;

public class StoreMenuController : MonoBehaviour
{
    public GameObject storeGroup;
    public TouchRaycaster touch;

    void Awake()
    {
        storeGroup.SetActive(false);
    }

    public void Show()
    {
        storeGroup.SetActive(true);
    }

    public void Hide()
    {
        touch.SetAcceptTouches(true);
        storeGroup.SetActive(false);
    }
}
