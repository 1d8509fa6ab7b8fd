/// <summary>
/// Display names of the computer opponents, in the order of Constants.Opponents.OpponentId.
/// </summary>
public static class Translations
{
    public readonly static string[] AIName = { "Stefan Alkatraz", "Ninja Commando", "Super Wymiatacz" };
}
