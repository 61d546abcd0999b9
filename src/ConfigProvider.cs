/*
 * Resource asset whose only job is to point at the game's ConfigGame asset.
 */
using UnityEngine;

public class ConfigProvider : ScriptableObject
{
    public ConfigGame GameConfig;
}
