/// <summary>
/// The versions this game has shipped, oldest first, and the one this build is.
/// </summary>
public static class Release
{
    public static readonly string[] history_version = { "1.0.0", "1.1.0" };

    public static readonly string current_version = history_version[history_version.Length - 1];
}
