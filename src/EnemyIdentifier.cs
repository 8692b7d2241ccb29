/*
 * Times how long the player keeps an enemy centered on screen and calls SetRoleWarn once that time
 * reaches the configured threshold. A static id shared by all instances lets only one enemy hold
 * the scan; the others skip their update while it is held. Each frame the holder either
 * accumulates time, updates the scan label and keeps the scan sound on, or, once off-center, turns
 * the sound off and releases the shared state. Identified, dead and Friend-tagged enemies never
 * scan, nor does any enemy when the level needs no identification.
 */
using UnityEngine;

public class EnemyIdentifier : MonoBehaviour
{
    private SoldierAI ai;
    private bool isIdentified;

    private float affirmTime;

    private Collider lastHitCollider;
    private Camera sceneCamera;

    /// <summary>
    /// -1 means no enemy holds the scan; every Start writes -1, so an enemy starting up releases
    /// any existing hold.
    /// </summary>
    private static int scanningId;

    void Start()
    {
        sceneCamera = SingletonMonoBehaviour<GlobalReference>.Instance.camScene;
        ai = GetComponent<SoldierAI>();
        scanningId = -1;
    }

    void Update()
    {
        // Once the mission succeeds, each dead enemy keeps the scan sound off.
        if (ai.IsDead() && SingletonMonoBehaviour<LevelMissionManager>.Instance.IsSucceed())
        {
            SingletonMonoBehaviour<SoundManager>.Instance.TurnScanEnemey(false);
        }

        // The enemy holding the scan died: the scan is freed for the others.
        if (ai.IsDead() && scanningId == GetInstanceID())
        {
            SingletonMonoBehaviour<SoundManager>.Instance.TurnScanEnemey(false);
            Reset();
        }

        if ((scanningId != -1 && scanningId != GetInstanceID())
            || isIdentified 
            || !LevelLoader.Instance.IsNeedIdentifyEnemy()
            || transform.tag == "Friend" 
            || ai.IsDead()
            ) {
            return;
        }

        if (IsScan())
        {
            SingletonMonoBehaviour<SoundManager>.Instance.TurnScanEnemey(true);

            scanningId = GetInstanceID();

            // Accumulates only over consecutive centered frames, since leaving the window calls
            // Reset, which zeroes it; with a threshold of 1.5 at 60 fps, about 90 frames are
            // needed.
            affirmTime += Time.deltaTime;

            SingletonMonoBehaviour<UIManager>.Instance.UpdateLableScan(transform, affirmTime, ai.IsMissionTarget());

            if (affirmTime >= PrefabSingleton<GlobalConfig>.Instance.enemyIdentifyTime)
            {
                ai.SetRoleWarn();
                // Blocks any further scanning of this enemy.
                isIdentified = true;
                SingletonMonoBehaviour<SoundManager>.Instance.TurnScanEnemey(false);

                Reset();
            }
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.TurnScanEnemey(false);

            Reset();
        }
    }

    bool IsScan()
    {
        // The point one unit above the enemy must lie in front of Camera.mainCamera and fall
        // within the central 7% of width and 12% of height of its projection.
        Vector3 target = transform.position + new Vector3(0, 1, 0);
        Vector3 result = Camera.mainCamera.WorldToScreenPoint(target);

        float x = result.x / Screen.width;
        float y = result.y / Screen.height;

        // z > 0 rejects points behind the camera, which also project to screen coordinates.
        return result.z > 0 && IsRange(x , 0.07f) && IsRange(y, 0.12f);
    }

    bool IsRange(float value , float gap){
        // Example: gap 0.07 accepts 0.465 to 0.535.
        return value >= (0.5f - gap / 2) && value <= (0.5f + gap / 2);
    }

    void Reset(){
        // Also hides the shared scan label, even when another enemy calls it.
        SingletonMonoBehaviour<UIManager>.Instance.StopLabelScan();
       
        scanningId = -1;
        affirmTime = 0;
        lastHitCollider = null;
    }
}
