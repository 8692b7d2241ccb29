/// <summary>
/// One row of the Weapon table.
/// </summary>
public class WeaponBean
{
    public string StringID;
    public string Name;
    public string WeaponType;
    public int UnlockLevel;
    public int UnlockGold;
}
