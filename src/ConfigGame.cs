/*
 * Configuration asset with market locations, a GPS coordinate text and a market distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigGame : ScriptableObject
{
    public List<MyLocationInfo> MarketLocations;
    public TextAsset GPSCoordinates;
    public int MarketDistance = 50;
}
