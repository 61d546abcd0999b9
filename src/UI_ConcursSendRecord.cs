/*
 * Shows a contest place by putting the given string into recordText.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ConcursSendRecord : MonoBehaviour
{
    public Text recordText;

    public void SetRecord(string place)
    {
        recordText.text = place;
    }
}
