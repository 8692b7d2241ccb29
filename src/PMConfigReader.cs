/*
 * Builds each config table once, in Awake, by handing its constructor a path under Config. It then
 * keeps the tables in public fields, which other code reads through the singleton's Instance.
 */
using jalriNor.Unity;

/// <summary>
/// Loads every config table from its JSON TextAsset under Resources/Config.
/// </summary>
public class PMConfigReader : SingletonScript<PMConfigReader>
{
    public ExGlobal exGlobal;
    public Upgrade upgrade;
    public Prop prop;
    public Level level;
    public Weapon weapon;
    public PlayingTutor playingTutor;
    public Tutorial tutorial;
    public LTOffer ltOffer;
    public Database.PMConfig.PMSpin spin;
    public DailyBonus dailyBonus;
    public LoadingTips loadingTips;
    public FailedText failedText;
    public BossLevelReward bossLevelReward;

    protected override void Awake()
    {
        // Set before base.Awake is called, so anything that reads it during that call already sees
        // true.
        IsDontDestroy = true;
        base.Awake();
        // Every table is built in Awake, so all are filled before any Start in the scene runs.
        exGlobal = new ExGlobal("Config/ExGlobal");
        upgrade = new Upgrade("Config/Upgrade");
        prop = new Prop("Config/Prop");
        level = new Level("Config/Level");
        weapon = new Weapon("Config/Weapon");
        playingTutor = new PlayingTutor("Config/PlayingTutor");
        tutorial = new Tutorial("Config/Tutorial");
        ltOffer = new LTOffer("Config/LTOffer");
        spin = new Database.PMConfig.PMSpin("Config/Spin");
        dailyBonus = new DailyBonus("Config/DailyBonus");
        loadingTips = new LoadingTips("Config/LoadingTips");
        failedText = new FailedText("Config/FailedText");
        bossLevelReward = new BossLevelReward("Config/BossLevelReward");
    }
}
