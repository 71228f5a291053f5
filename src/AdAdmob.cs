/// <summary>
/// AdMob network, created for the "admob" provider key. Its SDK is not part of the game, so it
/// serves nothing beyond what AdBase does.
/// </summary>
public class AdAdmob : AdBase
{
    public override string ToString()
    {
        return "admob";
    }
}
