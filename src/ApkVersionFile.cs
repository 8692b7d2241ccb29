/// <summary>
/// The server's version file: the current version, whether it must be installed, its size and download address.
/// </summary>
public class ApkVersionFile
{
    public string version;
    public bool forceUpdate;
    public int size;
    public string updateAddress;
}
