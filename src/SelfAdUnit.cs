/// <summary>
/// One promotion ready to show: the picture's URL (textureUrl) and the store URL with its referrer.
/// </summary>
public class SelfAdUnit
{
    public string assetName;
    public string url;
    public string textureUrl;
}
