/*
 * Singleton for the player's HP bar. `SetBar` passes current and total HP to the `BloodBar`, shows
 * the widget, colours the fill by `GlobalConfig` ratio thresholds and writes "cur/tot" when a
 * label is set.
 */
using UnityEngine;
using Assets.Scripts.LevelEditor;

public class PlayerBloodBarManager : SingletonMonoBehaviour<PlayerBloodBarManager>
{
    public UIWidget gpVehicleHP;
    public BloodBar bloodbar;
    public UILabel lbNum;
    public UISprite foreSprite;

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Hide()
    {
    }

    public void SetBar(int cur, int tot)
    {
        bloodbar.Hitted(cur, tot);
        bloodbar.active = true;
        gpVehicleHP.alpha = 1f;

        // Red is tested first. If `RedHPRatio` were 0.3 and `YellowHPRatio` 0.6 with tot 100, cur
        // 25 turns red, 50 yellow and 80 green.
        if (cur <= tot * PrefabSingleton<GlobalConfig>.Instance.RedHPRatio)
        {
            foreSprite.color = Color.red;
        }
        else if (cur <= tot * PrefabSingleton<GlobalConfig>.Instance.YellowHPRatio)
        {
            foreSprite.color = Color.yellow;
        }
        else
        {
            // Above both thresholds the fill is a light green built from 0–255 channel values.
            foreSprite.color = new Color(125f / 255, 243f / 255, 90f / 255);
        }

        if (lbNum != null)
        {
			lbNum.text = cur + "/" + tot;
        }
    }
}
