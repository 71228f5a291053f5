/// <summary>
/// Facebook Audience Network, created for the "fb" provider key. Its SDK is not part of the game,
/// so it serves nothing beyond what AdBase does.
/// </summary>
public class AdFacebook : AdBase
{
    public override string ToString()
    {
        return "fb";
    }
}
