/*
 * Checks Eprefs and ConfigManager against the prefs file as it is on disk. Per these tests,
 * MoneyCount reaches the file as soon as it is set while user_name waits for Save, UpdateInt adds
 * to the stored value, SetIntIncrease keeps the larger of the two, InvertBool turns a missing
 * false into true, and GetConfig returns one cached object.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PrefsAndConfigTests
{
    public PrefsAndConfigTests()
    {
        Eprefs.DeleteAll();
        Eprefs.Save();
    }

    [Fact]
    public void ListedKeysAreSavedAtOnceOthersOnSave()
    {
        Eprefs.SetInt("MoneyCount", 5);
        Eprefs.SetString("user_name", "Ivan");
        Assert.Contains("MoneyCount", File.ReadAllText(ObscuredPrefs.FileName));
        Assert.DoesNotContain("user_name", File.ReadAllText(ObscuredPrefs.FileName));
        Eprefs.Save();
        Assert.Contains("user_name", File.ReadAllText(ObscuredPrefs.FileName));
    }

    [Fact]
    public void UpdateIncreaseAndInvert()
    {
        Eprefs.UpdateInt("LevelMaxReached", 3);
        Assert.Equal(3, (int)Eprefs.GetInt("LevelMaxReached"));
        Eprefs.SetIntIncrease("LevelMaxReached", 2);
        Assert.Equal(3, (int)Eprefs.GetInt("LevelMaxReached"));
        Eprefs.SetIntIncrease("LevelMaxReached", 7);
        Assert.Equal(7, (int)Eprefs.GetInt("LevelMaxReached"));
        Eprefs.InvertBool("SoundOff");
        Assert.True(Eprefs.GetBool("SoundOff"));
    }

    [Fact]
    public void ConfigIsLoadedOnce()
    {
        ConfigGame config = ConfigManager.GetConfig();
        Assert.Equal(50, config.MarketDistance);
        Assert.Same(config, ConfigManager.GetConfig());
    }
}
