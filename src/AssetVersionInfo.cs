/// <summary>
/// One bundle of an asset list: its id (the bundle's file name), checksum and size.
/// </summary>
public class AssetVersionInfo
{
    public string mGUID;
    public string mMd5;
    public int mAssetSize;
}
