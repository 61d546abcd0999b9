/*
 * Plays a MasterAudio sound, named by the text of the chosen Sounds value, whenever the Button on
 * the same object is clicked.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

public class ClickButtonSound : MonoBehaviour
{
    public Sounds sound;
    private Button _myButton;

    private void Start()
    {
        _myButton = GetComponent<Button>();
        _myButton.onClick.AddListener(OnClick);
    }

    private void OnDestroy()
    {
        _myButton.onClick.RemoveListener(OnClick);
    }

    void OnClick()
    {
        MasterAudio.PlaySound(sound.ToString());
    }
}
