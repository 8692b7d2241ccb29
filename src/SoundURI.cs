/*
 * Names the sound clips as string constants and picks one clip from small fixed groups of them.
 * Pick chooses evenly among a group's entries, and the groups are arrays built from the constants,
 * so every picker returns only a name listed here. The map and tag lookups fall back to defaults:
 * the city ambience for an unknown map, and string.Empty for a tag without a hit sound.
 */
using UnityEngine;

/// <summary>
/// Names of the sound clips under Resources/Sound, and the pickers that choose one of several.
/// </summary>
public static class SoundURI
{
    public const string fx_HP_inc = "fx_HP_inc";
    public const string fx_HP_restore = "fx_HP_restore";
    public const string fx_add_item = "fx_add_item";
    public const string fx_ak47_shoot = "fx_ak47_shoot";
    public const string fx_assualt_aim = "fx_assualt_aim";
    public const string fx_assualt_reload = "fx_assualt_reload";
    public const string fx_barrelExplode = "fx_barrelExplode";
    public const string fx_btn_back = "fx_btn_back";
    public const string fx_btn_normal = "fx_btn_normal";
    public const string fx_btn_play = "fx_btn_play";
    public const string fx_bullet_shell = "fx_bullet_shell";
    public const string fx_fnscar_shoot = "fx_fnscar_shoot";
    public const string fx_get_buck = "fx_get_buck";
    public const string fx_get_gold = "fx_get_gold";
    public const string fx_grenade_explode = "fx_grenade_explode";
    public const string fx_grenade_pull = "fx_grenade_pull";
    public const string fx_grenade_switch = "fx_grenade_switch";
    public const string fx_headshot = "fx_headshot";
    public const string fx_locked = "fx_locked";
    public const string fx_m4a1_shoot = "fx_m4a1_shoot";
    public const string fx_new_round = "fx_new_round";
    public const string fx_p1911_shoot = "fx_p1911_shoot";
    public const string fx_purchased = "fx_purchased";
    public const string fx_run_steps = "fx_run_steps";
    public const string fx_run_steps2 = "fx_run_steps2";
    public const string fx_spin = "fx_spin";
    public const string fx_spin_jackpot = "fx_spin_jackpot";
    public const string fx_spin_reward = "fx_spin_reward";
    public const string fx_switch_item = "fx_switch_item";
    public const string fx_switch_page = "fx_switch_page";
    public const string fx_upgrade = "fx_upgrade";
    public const string m_background1 = "m_background1";
    public const string m_background_scoremode = "m_background_scoremode";
    public const string vx_female_lose = "vx_female_lose";
    public const string vx_female_rpgAlert = "vx_female_rpgAlert";
    public const string vx_female_rpgFire = "vx_female_rpgFire";
    public const string vx_female_welcome = "vx_female_welcome";
    public const string vx_female_win = "vx_female_win";
    public const string vx_fire_in_the_hole = "vx_fire_in_the_hole";
    public const string vx_welcomeback = "vx_welcomeback";
    public const string fx_hit_metal = "fx_hit_metal";
    public const string fx_enemy_hit1 = "fx_enemy_hit1";
    public const string fx_enemy_hit2 = "fx_enemy_hit2";
    public const string fx_enemy_hit3 = "fx_enemy_hit3";
    public const string vx_enemy_dead1 = "vx_enemy_dead1";
    public const string vx_enemy_dead2 = "vx_enemy_dead2";
    public const string fx_tick1 = "fx_tick1";
    public const string fx_tick2 = "fx_tick2";
    public const string fx_tick3 = "fx_tick3";
    public const string m_env_city1 = "m_env_city1";
    public const string m_env_city2 = "m_env_city2";
    public const string m_env_dust1 = "m_env_dust1";
    public const string m_env_dust2 = "m_env_dust2";
    public const string m_env_battlefield1 = "m_env_battlefield1";
    public const string m_env_battlefield2 = "m_env_battlefield2";

    /// <summary>
    /// Each group lists the variants of one sound. Adding a constant to a group adds it to that
    /// picker's choices with no other change.
    /// </summary>
    private static readonly string[] enemyHits = { fx_enemy_hit1, fx_enemy_hit2, fx_enemy_hit3 };
    private static readonly string[] enemyDeads = { vx_enemy_dead1, vx_enemy_dead2 };
    private static readonly string[] ticks = { fx_tick1, fx_tick2, fx_tick3 };
    private static readonly string[] envCity = { m_env_city1, m_env_city2 };
    private static readonly string[] envDust = { m_env_dust1, m_env_dust2 };
    private static readonly string[] envBattlefield = { m_env_battlefield1, m_env_battlefield2 };

    private static string Pick(string[] clips)
    {
        // Random.Range with int arguments leaves out the upper bound, so for a group of three the
        // index is 0, 1 or 2. A group must hold at least one entry.
        return clips[Random.Range(0, clips.Length)];
    }

    /// <summary>
    /// One of the map's ambient clips, e.g. "1_Dust" gives m_env_dust1 or m_env_dust2.
    /// </summary>
    public static string PickEnvironmentMusic(string map)
    {
        // Trim drops surrounding spaces, so " 1_Dust " still matches, but case counts: "1_dust"
        // falls to the city default. A null map throws here.
        switch (map.Trim())
        {
            case "1_Dust":
                return Pick(envDust);
            case "2_Battlefield":
                return Pick(envBattlefield);
            // Any other name, an empty one included, gets the city ambience.
            default:
                return Pick(envCity);
        }
    }

    /// <summary>
    /// The sound of a bullet hitting a collider with this tag; string.Empty for a surface that makes none.
    /// </summary>
    public static string GetHitSound(string tag)
    {
        // Tags are matched exactly. Several tags share one sound by falling through to the same
        // return.
        switch (tag)
        {
            case "metal":
            case "target":
            case "Barrel":
                return fx_hit_metal;
            default:
                // Empty rather than null, so the result can be compared or joined without a null
                // check.
                return string.Empty;
        }
    }

    public static string PickEnemyHit()
    {
        return Pick(enemyHits);
    }

    /// <summary>
    /// This picks at random just like PickEnemyHit, so two calls may return different clips.
    /// </summary>
    public static string GetEnemyDead()
    {
        return Pick(enemyDeads);
    }

    /// <summary>
    /// The tick of the n-th passed goal, counted from 1; the tones rise up to the third.
    /// </summary>
    public static string TickSound(int n)
    {
        // Clamp keeps n within 1 to 3 before the shift to a 0-based index. For example, n = 2
        // gives ticks[1], fx_tick2; n = 0 or less gives fx_tick1; n = 5 gives fx_tick3.
        return ticks[Mathf.Clamp(n, 1, ticks.Length) - 1];
    }
}
