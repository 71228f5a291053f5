/// <summary>
/// A promoted app's icon: its file name on the promoted-apps server and its full URL.
/// </summary>
public class SelfAdIconData
{
    public string icon;
    public string iconUrl;
}
