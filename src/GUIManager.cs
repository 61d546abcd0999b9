/*
 * Opens windows by Windows member, closing all others first when asked; the member's numeric value
 * indexes windows directly, so the array must follow the enum's order.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    public static GUIManager Instance;

    // One window a Windows member, in the enum's order.
    public GameObject[] windows;

    private void Awake()
    {
        Instance = this;
    }

    public void OpenPanel(Windows window, bool closeOthers)
    {
        if (closeOthers)
        {
            foreach (GameObject w in windows)
                w.SetActive(false);
        }
        GetWindowObject(window).SetActive(true);
    }

    public GameObject GetWindowObject(Windows window)
    {
        return windows[(int)window];
    }
}
