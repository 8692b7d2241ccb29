/// <summary>
/// One row of the Upgrade table: one weapon component at one level.
/// </summary>
public class UpgradeBean
{
    public string StringID;
    public string WeaponID;
    public string UpgradeType;
    public int UpgradeLevel;
    public double Damage;
    public double FireRate;
    public double Reload;
    public double ClipSize;
    public double Power;
    public int NumCash;
    public int NumGold;
}
