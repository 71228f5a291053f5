/// <summary>
/// IronSource network, created for the "ironsrc" provider key. Its SDK is not part of the game,
/// so it serves nothing beyond what AdBase does.
/// </summary>
public class AdIronSrc : AdBase
{
    public override string ToString()
    {
        return "ironsrc";
    }
}
