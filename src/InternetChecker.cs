/*
 * Refreshes the static online flag from Application.internetReachability on each frame it is
 * active.
 */
using UnityEngine;

public class InternetChecker : MonoBehaviour
{
    public static bool internetConnectBool;

    void Update()
    {
        internetConnectBool = Application.internetReachability != NetworkReachability.NotReachable;
    }
}
