using System.IO;
using UnityEngine;

/// <summary>
/// Settings built into the app: the contact address used until the remote config gives one, and
/// where the remote ad config is read from.
/// </summary>
public class AdLocalConfig
{
    /// <summary>
    /// The ad-config server. Here it is the file in stubs/server/ beside the assets folder; relative
    /// URLs inside the config are read against this one.
    /// </summary>
    public static string configUrl = "file://" + Path.GetFullPath(Path.Combine(Application.dataPath, "../stubs/server/adconfig.json"));

    public string email = "support@example.com";
}
