/// <summary>
/// The sounds the game plays; each member's name is the name played.
/// </summary>
public enum Sounds
{
    coin,
    prugina,
    Swoosh_0,
    Swoosh_1,
    Swoosh_2
}
