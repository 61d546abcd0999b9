/*
 * Loads the ConfigProvider asset from Resources on the first GetConfig call and caches its game
 * config in a static field for later calls.
 */
using UnityEngine;

public class ConfigManager : MonoBehaviour
{
    public const string DefaultGameConfigName = "ConfigProvider";

    private static ConfigGame _gameConfig;

    public static ConfigGame GetConfig()
    {
        if (_gameConfig == null)
        {
            ConfigProvider prov = (ConfigProvider)Resources.Load(DefaultGameConfigName, typeof(ConfigProvider));
            _gameConfig = prov.GameConfig;
        }
        return _gameConfig;
    }
}
