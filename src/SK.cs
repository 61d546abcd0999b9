/// <summary>
/// Holds one string constant whose value equals its own name.
/// </summary>
public static class SK
{
    public const string StarterSalePackDone = "StarterSalePackDone";
}
