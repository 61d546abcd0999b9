// Stand-in for Master Audio: sound output is a device, so PlaySound logs the sound's name and plays nothing.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio;

public static class MasterAudio
{
    public static readonly List<string> played = new();

    public static void PlaySound(string sType)
    {
        played.Add(sType);
        Debug.Log("sound: " + sType);
    }
}
