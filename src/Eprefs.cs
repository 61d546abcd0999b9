/*
 * Stores game values through ObscuredPrefs behind int, bool and string getters and setters. Each
 * setter writes the value, then saves at once when the key appears in KeyToSaveStrings; other keys
 * wait for a later Save call. UpdateInt, SetIntIncrease and InvertBool read the current value and
 * write back through the setters, so they follow the same saving rule.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine.Events;
using DG.Tweening;

public static class Eprefs
{

    /// <summary>
    /// Keys whose writes are saved immediately; the lookup is a linear, case-sensitive Contains
    /// over this array.
    /// </summary>
    static string[] KeyToSaveStrings = {
        "LevelMaxReached", "LastServTime", "DailyBonusToGrab", "RowDailyBonusToGrab", "MoneyCount", "HpCount", SK.StarterSalePackDone
    };

    public static void SetInt(string key, ObscuredInt val)
    {
        ObscuredPrefs.SetInt(key, val);
        if (KeyToSaveStrings.Contains(key))
            Save();
    }

    public static void SetInt(string key, int val = 0)
    {
        ObscuredPrefs.SetInt(key, val);
        if (KeyToSaveStrings.Contains(key))
            Save();
    }

    public static ObscuredInt GetInt(string key, int defaultVal = 0)
    {
        return ObscuredPrefs.GetInt(key, defaultVal );
    }

    public static void UpdateInt(string key, ObscuredInt val)
    {
        // Adds val to the stored value, with a missing key counting as 0; for example, stored 5
        // plus 3 writes 8.
        SetInt(key, GetInt(key) + val);
    }

    public static void SetIntIncrease(string key, ObscuredInt val)
    {
        // Writes only when val exceeds the stored value (a missing key counts as 0), so it keeps a
        // running maximum; for example, stored 7 and val 4 leaves 7.
        if (GetInt(key) < val)
        {
            SetInt(key, val);
        }
    }

    public static void SetBool(string key, ObscuredBool val)
    {
        ObscuredPrefs.SetBool(key, val);
        if (KeyToSaveStrings.Contains(key))
            Save();
    }

    public static void SetBool(string key, bool val = false)
    {
        ObscuredPrefs.SetBool(key, val);
        if (KeyToSaveStrings.Contains(key))
            Save();
    }

    public static ObscuredBool GetBool(string key, bool defaultVal = false)
    {
        return ObscuredPrefs.GetBool(key, defaultVal );
    }
    public static void InvertBool(string key)
    {
        // A missing key reads as false, so the first call stores true.
        SetBool(key, !GetBool(key));
    }
    public static void SetString(string key, ObscuredString val)
    {
        ObscuredPrefs.SetString(key, val);
        if (KeyToSaveStrings.Contains(key))
            Save();
    }
    
    public static void SetString(string key, string val = "")
    {
        ObscuredPrefs.SetString(key, val);
        if (KeyToSaveStrings.Contains(key))
            Save();
    }
    public static ObscuredString GetString(string key, string defaultVal = "")
    {
        return ObscuredPrefs.GetString(key, defaultVal );
    }
    
    public static void DeleteAll()
    {
        Debug.LogError( "DeleteAll" );
        ObscuredPrefs.DeleteAll ();
    }
    public static void Save()
    {
        ObscuredPrefs.Save ();
    }
}
