/*
 * Builds a playable Unity level from a LevelBean config record, which is read lazily from the
 * "Loading" scene parameter. LoadLevelInfo picks the level type from the bean's MissionType: free
 * training, the "Bot" wave mode, or a JSON level read through LevelReader. It then resets the
 * mission and score managers, creates the map's spawn-point hierarchy, places the player,
 * vehicles, props and enemies as GameObjects, and leaves the player inactive. StartPlay is called
 * afterwards to reactivate the player, start the music and signal the event AIs. The loaders share
 * currentLevelInfo, spawnPositions, waveEnemies, eventsAI and the per-type loadedLevelEntities
 * lists, and every LoadOldLevelEntities call clears the last two.
 */
using Assets.Scripts.LevelEditor;
using Manager;
using brinenor.scene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from SingletonScript&lt;LevelLoader&gt;, the same base through which other single
/// instances in this code are reached via Instance.
/// </summary>
public class LevelLoader : jalriNor.Unity.SingletonScript<LevelLoader>
{
    /// <summary>
    /// Cached bean; null until the LevelBean getter first resolves it or the setter assigns it.
    /// </summary>
    private LevelBean levelBean;
    public LevelBean LevelBean
    {
        get
        {
            // Resolved only once; this class never clears the cache, so a later change to the
            // "Loading" parameter has no effect unless the setter is used.
            if (levelBean == null)
            {
                MySceneParm parm = jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.GetSceneParam("Loading") as MySceneParm;
                if (parm != null)
                {
                    //难度为特殊关卡
                    if (parm.levelId == Level.DailyEventLevelID)
                    {
                        // The daily-event ID is not looked up by number; a fresh bean is built by
                        // CreateDailyEventBean instead.
                        levelBean = jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.level.CreateDailyEventBean();
                    }
                    else
                    {
                        levelBean = jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.level.GetLevel(parm.levelId);
                    }
                }
                else
                {
                    // With no "Loading" parameter, level 0 is used, which matches the fallback ID
                    // in the public LoadLevelInfo.
                    levelBean = jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.level.GetLevel(0);
                }
            }

            return levelBean;
        }
        set { levelBean = value; }
    }
    /// <summary>
    /// Maps the bean's Map value to a scene resource name: "0_City" gives "Scene_city",
    /// "2_Battlefield" gives "Scene_war", and any other value, "1_Dust" included, gives
    /// "Scene_sand". LoadSceneMap and LoadLightMap build their resource paths from it.
    /// </summary>
    public string SceneName
    {
        get
        {
            // LevelBean.Map must not be null here, because Equals is called on it.
            if (LevelBean.Map.Equals("0_City"))
            {
                return "Scene_city";
            }
            else
            {
                if (LevelBean.Map.Equals("2_Battlefield"))
                {
                    return "Scene_war";
                }
                else
                {
                    return "Scene_sand";
                }
            }
        }
    }
    public bool IsTrain
    {
        // Compares MissionType as-is, whereas LoadLevelInfo trims it before its own
        // "Bot_FreeTraining" test.
        get { return this.LevelBean.MissionType == "Bot_FreeTraining"; }
    }

    /// <summary>
    /// One entity list per wave, appended by LoadNewLevelEntities and indexed by LoadWaveOfEnemy
    /// and NumEnemyOfWave; this class never empties it.
    /// </summary>
    private List<List<JsonLevelEntity>> waveEnemies = new List<List<JsonLevelEntity>>();



    /// <summary>
    /// Number of static targets placed by each LoadTargets run; set from the bean's EnemyNum in
    /// training mode.
    /// </summary>
    private int targetNum;
    public int TargetNum
    {
        get { return targetNum; }
        set { targetNum = value; }
    }


    /// <summary>
    /// Spawn-point numbers, taken from EnemyPos, that name children under "enemy/" in
    /// spawnPositions.
    /// </summary>
    private List<int> targetsPos = new List<int>();
    /// <summary>
    /// Indices into targetsPos held by the current round of targets; LoadTargetsC uses them to
    /// avoid reusing the previous round's spots.
    /// </summary>
    private List<int> lastTargets;
    private bool isEasyMode;

    public bool IsEasyMode
    {
        get { return isEasyMode; }
    }


    private LevelReader reader;
    private Dictionary<EntityType, string> entityPath;
    /// <summary>
    /// GameObjects from the most recent LoadOldLevelEntities call, grouped by entity type; read
    /// back through GetEntities.
    /// </summary>
    private Dictionary<EntityType, List<GameObject>> loadedLevelEntities;
    /// <summary>
    /// Event AIs found on entities from the most recent LoadOldLevelEntities call; Signal forwards
    /// to each of them.
    /// </summary>
    private List<CharactorEventAI> eventsAI;
    private CurrentLevelInfo currentLevelInfo;

    /// <summary>
    /// Transform of the car or helicopter the player rides; null when the player is on foot.
    /// </summary>
    private Transform playerVehicle;

    [HideInInspector]
    public EntityType vehicleType = EntityType.PlayerCar;
    private int isSoldier;

    /// <summary>
    /// Fills the type-to-prefab path table that getEntityPrefab reads. Player and PreviewCamera
    /// have no entry because LoadLevelEntity builds them without a prefab. EnemySoldier's entry is
    /// bypassed by a random body choice in getEntityPrefab, so only EnemySoldier2 actually loads
    /// it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        reader = new LevelReader();

        entityPath = new Dictionary<EntityType, string>();
        loadedLevelEntities = new Dictionary<EntityType, List<GameObject>>();

        eventsAI = new List<CharactorEventAI>();

        entityPath[EntityType.Hostage] = "Prefabs/Character/Hostage";
        entityPath[EntityType.EnemySoldier] = "Prefabs/Character/EnemySoldier";
        entityPath[EntityType.EnemySoldier2] = "Prefabs/Character/EnemySoldier";
        entityPath[EntityType.Friend] = "Prefabs/Character/Friend";
        entityPath[EntityType.EnemyRPG] = "Prefabs/Character/Enemy_RPG";
        entityPath[EntityType.EnemyCar] = "Prefabs/Vehicle/TroopCarrier_1";
        entityPath[EntityType.EnemyHelicopter] = "Prefabs/Vehicle/Enemy_helicopter";
        entityPath[EntityType.Barrel] = "Prefabs/Scene/barrel01";
        entityPath[EntityType.PlayerCar] = "Prefabs/Vehicle/PlayerCar";
        entityPath[EntityType.PlayerHelicopter] = "Prefabs/Vehicle/PlayerHelicopter";
        entityPath[EntityType.ProtectZone] = "Prefabs/Scene/anquanqu";

        entityPath[EntityType.Tank] = "Scene/Building/tank";
        entityPath[EntityType.CrateL] = "Prefabs/Scene/CrateL";
        entityPath[EntityType.CrateS] = "Prefabs/Scene/CrateS";

        // Uses the same path that LoadTargetsC requests from the object pool.
        entityPath[EntityType.Target] = "Prefabs/Character/EnemyStaticTarget";
    }

    /// <summary>
    /// Entity count of the JSON level, used as a load-step count; 10 when LevelReader has no level
    /// for the number.
    /// </summary>
    public int GetLoadNum(int no)
    {
        JsonLevelManager levelJson = reader.getLevel(no);
        return (levelJson == null) ? 10 : levelJson.entities.Count;
    }

    public int GetLoadSceneNum(int no)
    {
        return 10;
    }

    /// <summary>
    /// Reads the same scene parameter as the LevelBean getter, so the level ID and the bean agree.
    /// The inner enumerator is stepped by hand so the caller's coroutine receives every value it
    /// yields.
    /// </summary>
    public IEnumerator LoadLevelInfo()
    {
        MySceneParm parm = jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.GetSceneParam("Loading") as MySceneParm;
        if (parm != null)
        {
            IEnumerator inner = LoadLevelInfo(parm.levelId, parm.isEasyMode);
            while (inner.MoveNext())
            {
                yield return inner.Current;
            }
        }
        else
        {
            IEnumerator inner = LoadLevelInfo(0, false);
            while (inner.MoveNext())
            {
                yield return inner.Current;
            }
        }
    }
    /// <summary>
    /// Sets the level type, resets the managers, creates the spawn hierarchy, loads the entities
    /// and player setup, and finally hides the player. StartPlay must be called afterwards.
    /// </summary>
    private IEnumerator LoadLevelInfo(int levelID, bool isEasyMode)
    {
        this.isEasyMode = isEasyMode;

        // The "Bot_FreeTraining" test must come before the "Bot" prefix test, because it also
        // starts with "Bot". For example, "Bot_FreeTraining" becomes TrainHP, "Bot_ClearRoad"
        // becomes ZombieMode, and any other prefix takes its type from the JSON level.
        if (this.LevelBean.MissionType.Trim() == "Bot_FreeTraining")
        {
            currentLevelInfo.type = LevelType.TrainHP;
        }
        else if (this.LevelBean.MissionType.StartsWith("Bot")) //生存模式 Bot_ClearRoad Bot_FindAndKill,
        {
            currentLevelInfo.type = LevelType.ZombieMode;
        }
        else
        {
            // Only non-Bot missions read the JSON level; its result is used without a null check,
            // so a level must exist for this ID.
            JsonLevelManager jsonLevelJson = reader.getLevel(levelID);
            currentLevelInfo.type = jsonLevelJson.type;
        }
        // currentLevelInfo is a struct field, so these assignments update it in place.
        currentLevelInfo.levelTime = LevelBean.TimeSec;


        //通用部分
        LoadPMConfigScene();
        // Runs after LoadPMConfigScene has created spawnPositions, which every entity loader below
        // looks up. Because CurrentLevelInfo is a struct, the managers receive a copy taken after
        // type and time are set.
        SetMissionMonitor(currentLevelInfo);

        if (currentLevelInfo.type == LevelType.TrainHP)
        {
            LoadTrainHPEntities(LevelBean);
        }
        else if (currentLevelInfo.type == LevelType.ZombieMode)
        {
            LoadNewLevelEntities(LevelBean);
        }
        else
        {
            // JSON levels read the level again to get its entity list; only this path disables the
            // player's CharacterController.
            LoadOldLevelEntities(reader.getLevel(levelID).entities);

            SingletonMonoBehaviour<PlayerMotor>.Instance.CharacterController.enabled = false;

        }

        SingletonMonoBehaviour<PlayerDecor>.Instance.InitGunPoint();

        // A FixPos of 0 lets the player move; any other value keeps the player in place.
        SingletonMonoBehaviour<PlayerMotor>.Instance.CanMove = LevelBean.FixPos == 0;

        //静态摇杆
        SingletonMonoBehaviour<JoyStick>.Instance.isDynamic = !jalriNor.Unity.SingletonScript<BFController>.Instance.model.Setting.ToggleStaticJoystick;

        // Deactivates the player until StartPlay runs.
        LoadLevelFinished();


        // The whole load runs within the first MoveNext; this single yield only ends that step.
        yield return null;
    }

    /// <summary>
    /// Follows LoadLevelInfo. Clears the preview flag, applies the queued material changes,
    /// reactivates the player, and hides any "Friend" child of the player vehicle before starting
    /// music, the mission and the AIs.
    /// </summary>
    public void StartPlay()
    {
        isPreview = false;

        MaterialHelper.DoChange();


        SingletonMonoBehaviour<GlobalReference>.Instance.player.SetActiveRecursively(true);
        jalriNor.Unity.SingletonScript<GunCameraSwich>.Instance.NormalMode();

        if (playerVehicle != null)
        {
            // FindChild gives null when the vehicle has no such child, so the check keeps vehicles
            // without one working.
            Transform friend = playerVehicle.FindChild("Friend");
            if (friend != null)
            {
                friend.gameObject.SetActiveRecursively(false);
            }
        }

        LevelStartMusic();
        SingletonMonoBehaviour<LevelMissionManager>.Instance.LevelStart();
        // Reaches only the AIs gathered by the last LoadOldLevelEntities call, because each call
        // clears eventsAI.
        Signal("BossLevel");
        UIManager.SetTouchable(true);
        SingletonMonoBehaviour<PlayerDecor>.Instance.SwitchDefaultGun();
    }

    private void SetMissionMonitor(CurrentLevelInfo currentLevelInfo)
    {
        SingletonMonoBehaviour<LevelMissionManager>.Instance.Reset(currentLevelInfo);
        SingletonMonoBehaviour<ScoreManager>.Instance.Reset(currentLevelInfo);
    }

    /// <summary>
    /// Training setup: the player is loaded first, then targets are placed at numbered spawn
    /// points. For example, EnemyPos "3, 7,12" gives targetsPos [3, 7, 12]. int.Parse throws on an
    /// empty or non-numeric item.
    /// </summary>
    private void LoadTrainHPEntities(LevelBean bean)
    {
        List<JsonLevelEntity> jsonLevelEntityList = new List<JsonLevelEntity>();

        Transform playerPos = spawnPositions.Find("player/" + LevelBean.PlayerPos);

        JsonLevelEntity player = new JsonLevelEntity();
        player.CreatePlayer(playerPos);

        jsonLevelEntityList.Add(player);


        LoadOldLevelEntities(jsonLevelEntityList);


        targetsPos.Clear();
        string[] spawnPosStr = bean.EnemyPos.Split(new char[] { ',' });
        for (int i = 0; i < spawnPosStr.Length; i++)
        {
            targetsPos.Add(int.Parse(spawnPosStr[i].Trim()));
        }

        // EnemyNum must be a single integer here; LoadTargets then places this many targets after
        // its 0.5 s delay.
        targetNum = int.Parse(LevelBean.EnemyNum.Trim());
        LoadTargets();

        // Training targets do not count toward the mission's enemy total.
        SingletonMonoBehaviour<LevelMissionManager>.Instance.TotalEnemyNum = 0;

    }

    /// <summary>
    /// 新的关卡
    /// </summary>
    /// <param name="levelBean"></param>
    private void LoadNewLevelEntities(LevelBean levelBean)
    {

        List<JsonLevelEntity> jsonLevelEntityList = new List<JsonLevelEntity>();

        // PlayerPos names a child under "player/" in the spawn hierarchy.
        Transform playerPos = spawnPositions.Find("player/" + levelBean.PlayerPos);

        JsonLevelEntity player = new JsonLevelEntity();
        player.CreatePlayer(playerPos);

        jsonLevelEntityList.Add(player);

        // Waves are separated by '|', and each wave lists spawn numbers separated by commas;
        // EnemyNum gives one count per wave. For example, EnemyPos "1,2,3|4,5" with EnemyNum "2,2"
        // makes wave 0 use two random points out of 1, 2 and 3, and wave 1 use 4 and 5. EnemyNum
        // needs at least as many entries as there are waves.
        string[] waveEnemiesStr = levelBean.EnemyPos.Split(new char[] { '|' });
        string[] waveEnemyNum = levelBean.EnemyNum.Split(new char[] { ',' });

        int totalEnemy = 0;
        // Every LoadOldLevelEntities call clears loadedLevelEntities and eventsAI, so once wave 0
        // loads below, they hold only that wave's objects.
        LoadOldLevelEntities(jsonLevelEntityList);

        for (int i = 0; i < waveEnemiesStr.Length; i++)
        {
            List<JsonLevelEntity> enemeyList = GenWaveEnemies(waveEnemyNum[i], waveEnemiesStr[i]);
            totalEnemy += enemeyList.Count;
            waveEnemies.Add(enemeyList);
        }


        // Sum over all waves; in ZombieMode LoadOldLevelEntities does not count enemies, so this
        // assignment is the only count.
        SingletonMonoBehaviour<LevelMissionManager>.Instance.TotalEnemyNum = totalEnemy;
        LoadWaveOfEnemy(0);
    }

    /// <summary>
    /// waveIdx must be below the number of generated waves. Wave 0 plays no round sound, shows no
    /// wave number and starts attacking only for "Bot_FindAndKill". Later waves play the sound,
    /// show waveIdx + 1 as a 1-based number, and start attacking after 1.5 s.
    /// </summary>
    public void LoadWaveOfEnemy(int waveIdx)
    {
        if (waveIdx > 0)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_new_round);
        }

        // Emptied before loading so that the AddAI calls in LoadLevelEntity register only this
        // wave's soldiers.
        jalriNor.Unity.SingletonScript<FreeAIManager>.Instance.Clear();

        LoadOldLevelEntities(waveEnemies[waveIdx]);


        UIPlayingState state = (UIPlayingState)jalriNor.Unity.SingletonScript<PlayingUIManager>.Instance.GetState(PlayingUIManager.UI_PLAYING);


        if (waveIdx > 0)
        {
            state.NextWave(waveIdx + 1);
        }

        if (waveIdx > 0 || LevelBean.MissionType == "Bot_FindAndKill")
        {
            jalriNor.Unity.SingletonScript<Handler>.Instance.ExecDelay(1.5f, () =>
            {
                jalriNor.Unity.SingletonScript<FreeAIManager>.Instance.ReadyAttack();
                jalriNor.Unity.SingletonScript<FreeAIManager>.Instance.PickOneAttack();
            });
        }




    }

    /// <summary>
    /// Runs the placement as a coroutine so that it can wait before spawning.
    /// </summary>
    public void LoadTargets()
    {
        StartCoroutine(LoadTargetsC());
    }

    IEnumerator LoadTargetsC()
    {
        yield return new WaitForSeconds(0.5f);

        if (lastTargets == null)
        {
            lastTargets = new List<int>();
        }

        // temp saves the previous round's indices. New picks are added to lastTargets, which
        // excludes both the old spots and repeats within this round, and the old ones are removed
        // at the end. For example, with 5 positions, targetNum 2 and a previous round of {1,3},
        // picks come from {0,2,4}, such as 0 and 4, and lastTargets ends as {0,4}. The while loop
        // below can finish only if targetNum plus the previous count is at most targetsPos.Count.
        List<int> temp = new List<int>();
        for (int j = 0; j < lastTargets.Count; j++)
        {
            temp.Add(lastTargets[j]);
        }
        for (int i = 0; i < targetNum; i++)
        {
            GameObject target = jalriNor.Unity.SingletonScript<SdGameObjectPool>.Instance.Obtain("Prefabs/Character/EnemyStaticTarget", 600f);

            // The integer overload excludes the upper bound, so idx ranges from 0 to Count - 1.
            int idx = UnityEngine.Random.Range(0, targetsPos.Count);

            while (lastTargets.Contains(idx))
            {
                idx = UnityEngine.Random.Range(0, targetsPos.Count);
            }
            lastTargets.Add(idx);


            Transform placehold = spawnPositions.Find("enemy/" + targetsPos[idx]);
            GameObjectHelper.SetTag(target.transform, "target", true);
            target.transform.position = placehold.transform.position;
            target.transform.rotation = placehold.transform.rotation;


            TargetHealth health = target.GetComponent<TargetHealth>();
            // Pooled objects come back with their old state, so the hit count and health are reset
            // before Stand.
            health.hitNum = 0;
            health.TotalHealth = (int)jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.exGlobal.BotBaseHp;
            health.Stand();
        }

        for (int j = 0; j < temp.Count; j++)
        {
            lastTargets.Remove(temp[j]);
        }
    }

    public int NumEnemyOfWave(int waveIdx)
    {
        return waveEnemies[waveIdx].Count;
    }


    /// <summary>
    /// Parses the wave count and spawn list, then removes random entries until exactly num remain;
    /// the survivors keep their original order. For example, [2,5,8,9] with num 2 drops two random
    /// entries. If num exceeds the list length, posInt[i] throws.
    /// </summary>
    private List<JsonLevelEntity> GenWaveEnemies(string strNum, string strPos)
    {
        int num = int.Parse(strNum.Trim());
        string[] poss = strPos.Split(new char[] { ',' });
        List<int> posInt = new List<int>();
        for (int i = 0; i < poss.Length; i++)
        {
            posInt.Add(int.Parse(poss[i].Trim()));
        }
        while (posInt.Count > num)
        {
            posInt.RemoveAt(UnityEngine.Random.Range(0, posInt.Count));
        }

        List<JsonLevelEntity> enemyList = new List<JsonLevelEntity>();
        for (int i = 0; i < num; i++)
        {
            JsonLevelEntity enemy = new JsonLevelEntity();

            Transform placehold = spawnPositions.Find("enemy/" + posInt[i]);
            enemy.CreateEnemy(placehold);
            enemyList.Add(enemy);
        }
        return enemyList;
    }
    /// <summary>
    /// 将JsonLevelEntity数组，转换成GameObject，然后放置。
    /// </summary>
    private void LoadOldLevelEntities(List<JsonLevelEntity> entities)
    {
        // Starts each load from empty per-load state. MaterialHelper is cleared before entities
        // queue material changes through AddChangeMaterialDelay; StartPlay later calls
        // MaterialHelper.DoChange.
        isPreview = false;

        loadedLevelEntities.Clear();
        eventsAI.Clear();
        playerVehicle = null;

        MaterialHelper.Clear();

        for (int i = 0; i < entities.Count; i++)
        {
            JsonLevelEntity entityJson = entities[i];
            GameObject entityGameObject = LoadLevelEntity(entityJson);
            // LoadLevelEntity returns null when the default case fails, and such entities are left
            // out of every list.
            if (entityGameObject == null)
            {
                continue;
            }


            CharactorEventAI ai = entityGameObject.GetComponent<CharactorEventAI>();
            if (ai != null)
            {
                eventsAI.Add(ai);
            }

            List<GameObject> list;
            // TryGetValue leaves list null when the type is not yet a key, so the first entity of
            // a type creates its list.
            loadedLevelEntities.TryGetValue(entityJson.type, out list);
            if (list == null)
            {
                list = new List<GameObject>();
                loadedLevelEntities.Add(entityJson.type, list);
            }

            list.Add(entityGameObject);



            if (
                entityJson.type == EntityType.PlayerCar ||
                entityJson.type == EntityType.PlayerHelicopter
            )
            {
                // LoadLevelEntity has already set playerVehicle for these types; this assignment
                // keeps it pointing at the vehicle in this list.
                playerVehicle = entityGameObject.transform;
            }

            // 副本的怪物数量用于显示进度
            if (entityJson.MustKill() && 
                currentLevelInfo.type != LevelType.ZombieMode)
            {
                // Outside ZombieMode each must-kill entity adds one to the total; ZombieMode
                // totals come from LoadNewLevelEntities.
                SingletonMonoBehaviour<LevelMissionManager>.Instance.TotalEnemyNum++;
            }

        }

        //玩家控制载具或控制角色
        GameObject player = SingletonMonoBehaviour<GlobalReference>.Instance.player;
        // The NavMeshAgent is disabled before the player is moved or reparented.
        player.GetComponent<NavMeshAgent>().enabled = false;
        if (playerVehicle != null)
        {
            // Parents the player to the vehicle and copies the vehicle's direct "PlayerPosition"
            // child's local pose, which places the player at that child's spot relative to the
            // vehicle.
            player.transform.parent = playerVehicle.transform;
            Transform placehold = playerVehicle.transform.FindChild("PlayerPosition");
            player.transform.localPosition = placehold.localPosition;
            player.transform.localRotation = placehold.localRotation;

            PlayerHealth.Instance.SetVehicle(playerVehicle.GetComponent<PlayerVehicleEffect>());
        }
    }

    /// <summary>
    /// Returns null for a type absent from the last LoadOldLevelEntities call.
    /// </summary>
    public List<GameObject> GetEntities(EntityType type)
    {
        List<GameObject> list;
        loadedLevelEntities.TryGetValue(type, out list);
        return list;
    }

    /*----------------- Scene, Sky, Floor, Path load  --------------*/

    private Transform spawnPositions;

    private void LoadPMConfigScene()
    {
        // Only the three listed maps create a hierarchy. For any other Map, spawnPositions keeps
        // its earlier value, and on a first load it is still null, so the lookup below needs a
        // non-null value.
        switch (LevelBean.Map)
        {
            case "0_City":
                spawnPositions = GameObjectHelper.Initiate("Scene/istarLevel_0_City").transform;
                break;
            case "1_Dust":
                spawnPositions = GameObjectHelper.Initiate("Scene/istarLevel_1_Dust").transform;
                break;
            case "2_Battlefield":
                spawnPositions = GameObjectHelper.Initiate("Scene/istarLevel_2_Battlefield").transform;
                break;
            default:
                break;
        }

        // The spawn hierarchy only supplies positions, so its markers are made invisible and
        // non-colliding.
        MeshRenderer[] mrs = spawnPositions.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < mrs.Length; i++)
        {
            mrs[i].enabled = false;
        }


        Collider[] cls = spawnPositions.GetComponentsInChildren<Collider>();
        for (int i = 0; i < cls.Length; i++)
        {
            cls[i].enabled = false;
        }
    }

    

    /// <summary>
    /// Returns a load step that loads the SceneName resource and instantiates it; the position
    /// argument is ignored.
    /// </summary>
    public brinenor.scene.IProcess LoadSceneMap()
    {
        return new brinenor.scene.ResourcesLoadProcess(20, SceneName, Vector3.zero, (UnityEngine.Object o, Vector3 position) =>
        {
            UnityEngine.Object.Instantiate(o);
        });
    }
    /// <summary>
    /// Appends idx to the name; for example, "Scene_city" with idx 2 loads "Scene_city2".
    /// </summary>
    public brinenor.scene.IProcess LoadSceneMap(int idx)
    {
        return new brinenor.scene.ResourcesLoadProcess(20, SceneName + idx, Vector3.zero, (UnityEngine.Object o, Vector3 position) =>
        {
            UnityEngine.Object.Instantiate(o);
        });
    }

    /// <summary>
    /// Loads "Scene/LightingMap/" plus SceneName as a Texture2D and replaces the scene's lightmaps
    /// with one entry whose far map is that texture.
    /// </summary>
    public brinenor.scene.IProcess LoadLightMap()
    {
        string path = "Scene/LightingMap/" + SceneName;
        return new brinenor.scene.ResourcesLoadProcess(10, path, Vector3.zero, (UnityEngine.Object o, Vector3 position) =>
        {
            LightmapData data = new LightmapData();
            Texture2D tex = o as Texture2D;
            data.lightmapFar = tex;
            LightmapSettings.lightmaps = new LightmapData[] { data };
        });
    }



    /// <summary>
    /// Logs the local positions of the "City_ground" and "Barricade1" children at error level when
    /// they exist.
    /// </summary>
    private void printLog(GameObject scene)
    {
        Transform floor = scene.transform.Find("City_ground");
        if (floor != null)
        {
            Debug.LogError("floor position: " + floor.localPosition.x + ", " + floor.localPosition.y + ", " + floor.localPosition.z);
        }

        Transform bari = scene.transform.Find("Barricade1");
        if (bari != null)
        {
            Debug.LogError("Barricade1 position: " + bari.localPosition.x + ", " + bari.localPosition.y + ", " + bari.localPosition.z);
        }



    }

    public bool IsNeedIdentifyEnemy()
    {
        return false;
    }


    /// <summary>
    /// Set to false by StartPlay and by LoadOldLevelEntities.
    /// </summary>
    public bool isPreview = false;

    private void LoadLevelFinished()
    {
        // Hides the player until StartPlay, and resets timeScale to 1 in case an earlier pause or
        // slow-down left it changed.
        SingletonMonoBehaviour<GlobalReference>.Instance.player.SetActiveRecursively(false);
        Time.timeScale = 1;

        SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.InitAmmo();
        UIPauseState.StopPause();

    }


    //-------------------Sound-------------------------

    /// <summary>
    /// 背景音乐和开场白音效
    /// </summary>
    private void LevelStartMusic()
    {

        // Score levels get their own background clip; every other type uses the default one.
        if (currentLevelInfo.type == LevelType.TargetScore)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SetBgMusicClip(SoundURI.m_background_scoremode);

        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SetBgMusicClip(SoundURI.m_background1);
        }
        // Plays one environment sound at once; EnvironmentMusicC repeats it later.
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.PickEnvironmentMusic(LevelBean.Map));
        SingletonMonoBehaviour<SoundManager>.Instance.TurnBgMusic(true);

        StartCoroutine(WelcomeSoundC());
        StartCoroutine(EnvironmentMusicC());
    }

    /// <summary>
    /// After 10 s, repeats an environment sound at random intervals between the configured minimum
    /// and maximum seconds. It stops once LevelMissionManager reports success or failure.
    /// </summary>
    private IEnumerator EnvironmentMusicC()
    {
        yield return new WaitForSeconds(10f);

        while (true)
        {
            LevelMissionManager lmm = SingletonMonoBehaviour<LevelMissionManager>.Instance;
            if (lmm != null && (lmm.IsSucceed() || lmm.IsFail()))
            {
                break;
            }

            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.PickEnvironmentMusic(LevelBean.Map));

            ExGlobal exGlobal = jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.exGlobal;
            yield return new WaitForSeconds(UnityEngine.Random.Range(exGlobal.MinEnvSoundSecs, exGlobal.MaxEnvSoundSecs));
        }
    }

    private IEnumerator WelcomeSoundC()
    {
        // Plays the welcome voice 1 s after the level starts.
        yield return new WaitForSeconds(1); 
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.vx_female_welcome);
    }


    //-----------------Entity---------------------------

    public GameObject LoadLevelEntity(JsonLevelEntity obj)
    {
        // Builds the object for its type in the switch, then applies shared adjustments: FreeAI
        // for wave mode, material swaps, health scaling and soldier attack values. Those later
        // steps use gameObject, so they rely on the switch producing one.
        GameObject gameObject = null;
        switch (obj.type)
        {
            case EntityType.Player:

                GameObject player = SingletonMonoBehaviour<GlobalReference>.Instance.player;//玩家角色
                gameObject = player;


                //位置
                player.transform.position = obj.GetRealPosition();
                player.transform.eulerAngles = obj.GetRealRotation();
                PlayerMotor motor = SingletonMonoBehaviour<GlobalReference>.Instance.player.GetComponent<PlayerMotor>();
                motor.ResetRotation(obj.GetRealRotation());

                //血量
                Health health = player.GetComponent<Health>();
                // The model's HP is written back into obj.hp so that the health block below sees a
                // value above zero.
                obj.hp = jalriNor.Unity.SingletonScript<BFController>.Instance.model.HP;
                health.TotalHealth = obj.hp;

                Transform cameraContainer = player.transform.FindChild("SceneCameraContainer");
                // Shifts the player so that its camera container lands on the spawn point. For an
                // unrotated player, spawn (10,0,5) and container offset (0,1.6,0) give a root at
                // (10,-1.6,5).
                player.transform.position -= cameraContainer.localPosition;

                // HP of zero or less hides the blood bar; otherwise the bar starts full at hp out
                // of hp.
                if (obj.hp <= 0)
                {
                    SingletonMonoBehaviour<PlayerBloodBarManager>.Instance.Hide();
                }
                else
                {
                    if (SingletonMonoBehaviour<PlayerBloodBarManager>.Instance != null)
                    {
                        SingletonMonoBehaviour<PlayerBloodBarManager>.Instance.SetBar(obj.hp, obj.hp);
                    }
                }
                break;
            case EntityType.PlayerCar:
            case EntityType.PlayerHelicopter:
                // Records the vehicle and its type for StartPlay and LoadOldLevelEntities.
                gameObject = LoadPlayerVehicle(obj);
                playerVehicle = gameObject.transform;
                vehicleType = obj.type;
                break;
            case EntityType.EnemyHelicopter:
            case EntityType.EnemyCar:
                gameObject = LoadEnemyVehicle(obj);
                break;

            case EntityType.Barrel:
            case EntityType.ProtectZone:
                GameObject prefab1 = getEntityPrefab(obj);
                GameObject instanceObj = GameObject.Instantiate(prefab1, obj.GetRealPosition(), Quaternion.Euler(obj.GetRealRotation())) as GameObject;
                // Only protect zones take the entity's scale; barrels keep the prefab scale.
                if (obj.type == EntityType.ProtectZone)
                {
                    instanceObj.transform.localScale = obj.GetRealLocalScale();
                }

                gameObject = instanceObj;
                break;
            case EntityType.CrateL:
            case EntityType.CrateS:
            case EntityType.Tank:
                GameObject prefab2 = getEntityPrefab(obj);
                GameObject g = GameObject.Instantiate(prefab2, obj.GetRealPosition(), Quaternion.Euler(obj.GetRealRotation())) as GameObject;
                // Crates and tanks get a mesh collider and a ScoreObjectHealth that carries the
                // entity's score.
                SceneLoader.AddMeshCollider(g.transform);
                ScoreObjectHealth scoreObjectHealth = g.AddComponent<ScoreObjectHealth>();
                scoreObjectHealth.score = obj.score;
                gameObject = g;
                break;
            case EntityType.PreviewCamera:
                // Preview cameras are only an empty object at the given pose.
                gameObject = GameObjectHelper.CreateTempEmptyGameObject();
                
                gameObject.transform.position = obj.GetRealPosition();
                gameObject.transform.eulerAngles = obj.GetRealRotation();
                break;
            default:

                // A failing prefab lookup or instantiation is swallowed here and the entity is left
                // out (null), which the caller skips.
                try
                {
                    GameObject prefab = getEntityPrefab(obj);
                    GameObject instanceObj1 = GameObject.Instantiate(prefab, obj.GetRealPosition(), Quaternion.Euler(obj.GetRealRotation())) as GameObject;

                    gameObject = instanceObj1;
                    CharactorEventAI charactorEventAi = instanceObj1.GetComponent<CharactorEventAI>();
                    if (charactorEventAi != null)
                    {
                        charactorEventAi.SetLevelEntity(obj, BfEvent.DefaultSignalBoss());
                    }
                }
                catch (Exception)
                {
                    if (gameObject == null)
                        return null;
                }


                break;
        }

        //无限模式的怪需更改一下
        if (currentLevelInfo.type == LevelType.ZombieMode)
        {
            if (obj.type == EntityType.EnemySoldier || obj.type == EntityType.EnemyRPG || obj.type == EntityType.EnemySoldier2)
            {
                // Wave-mode soldiers get a FreeAI, registered with FreeAIManager, and a map icon.
                FreeAI ai = gameObject.AddComponent<FreeAI>();
                jalriNor.Unity.SingletonScript<FreeAIManager>.Instance.AddAI(ai);
                SingletonMonoBehaviour<MapSystem>.Instance.AddIcon(gameObject.transform);
            }
        }

        //生存模式，黑色的怪
        if (obj.type == EntityType.EnemySoldier2)
        {
            // Dark soldiers change material at once; the renderer objects under the weapon's
            // gunHolder are passed along with the body.
            Material mat = jalriNor.Unity.SingletonScript<ResourceHelper>.Instance.Load("Material/Soldier_dark_diffuse") as Material;
            EnemyWeapon enemyWp = gameObject.GetComponent<EnemyWeapon>();
            Renderer[] rs = enemyWp.gunHolder.GetComponentsInChildren<Renderer>();
            GameObject[] gs = new GameObject[rs.Length];
            for (int i = 0; i < gs.Length; i++)
            {
                gs[i] = rs[i].gameObject;
            }
            MaterialHelper.ChangeMaterialInstant(gameObject, mat, gs);
        }

        if (obj.type == EntityType.Friend)
        {
            // Friends queue their material through AddChangeMaterialDelay instead of changing now.
            Material mat = jalriNor.Unity.SingletonScript<ResourceHelper>.Instance.Load("Material/FriendRimAlert") as Material;
            EnemyWeapon enemyWp = gameObject.GetComponent<EnemyWeapon>();
            Renderer[] rs = enemyWp.gunHolder.GetComponentsInChildren<Renderer>();
            GameObject[] gs = new GameObject[rs.Length];
            for (int i = 0; i < gs.Length; i++)
            {
                gs[i] = rs[i].gameObject;
            }
            MaterialHelper.AddChangeMaterialDelay(gameObject, mat, gs);
        }

        //添加跟随轮廓的材质
        if (obj.type == EntityType.EnemyHelicopter)
        {
            Material mat = jalriNor.Unity.SingletonScript<ResourceHelper>.Instance.Load("Material/BlinkOutline") as Material;
            Transform con = gameObject.transform.Find("Container/zhishengfeiji_d_01");

            // The helicopter's body model gets the outline material, and its "fans" child is
            // passed as the extra object.
            MaterialHelper.AddChangeMaterialDelay(con.gameObject, mat, new GameObject[] { con.FindChild("fans").gameObject });
        }

        if (obj.type == EntityType.EnemyCar)
        {
            Material mat = jalriNor.Unity.SingletonScript<ResourceHelper>.Instance.Load("Material/BlinkOutline") as Material;
            WheelAlign[] wheel = gameObject.GetComponentsInChildren<WheelAlign>();
            for (int i = 0; i < wheel.Length; i++)
            {
                // Every wheel found under the car gets the outline material, with no extra
                // objects.
                MaterialHelper.AddChangeMaterialDelay(wheel[i].gameObject, mat, new GameObject[] { });
            }

        }



        Health ghealth = gameObject.GetComponent<Health>();
        LevelBean bean = LevelBean;
        // Runs only when the object has a Health component and obj.hp is positive. The player uses
        // the model's HP; other entities use obj.hp times EnemeyHPRatio, truncated, so hp 200 with
        // ratio 1.5 gives 300. Targets keep their raw hp, so 200 stays 200.
        if (ghealth != null && obj.hp > 0)
        {
            int h;
            if (obj.type == EntityType.Player)
            {
                h = jalriNor.Unity.SingletonScript<BFController>.Instance.model.HP;
            }
            else
            {
                h = (int)(obj.hp * bean.EnemeyHPRatio);
            }


            if (obj.type == EntityType.Target)
            {
                h = obj.hp;
            }
            ghealth.TotalHealth = h;
        }




        // Only EnemySoldier is adjusted. In ZombieMode the damage is the global BotBaseAttack
        // times EnemyAttack times PlayerDDA, and hitRate comes from the bean. Otherwise the
        // entity's own damage is scaled, so 10 × 1.2 × 0.9 = 10.8 truncates to 10.
        if (obj.type == EntityType.EnemySoldier)
        {
            if (currentLevelInfo.type == LevelType.ZombieMode)
            {
                obj.attackDamage = (int)(jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.exGlobal.BotBaseAttack * bean.EnemyAttack * jalriNor.Unity.SingletonScript<BFController>.Instance.model.Train.PlayerDDA);
                obj.hitRate = bean.EnemyHitRate;
            }
            else
            {
                obj.attackDamage = (int)(obj.attackDamage * bean.EnemyAttack * jalriNor.Unity.SingletonScript<BFController>.Instance.model.Train.PlayerDDA);
            }
        }



        return gameObject;
    }

    /// <summary>
    /// Helicopters get rotSpeedFactor 2 and a crouching aim. A speedFactor of zero or less becomes
    /// 1, so 0 gives 1 and 1.5 stays 1.5.
    /// </summary>
    private GameObject LoadPlayerVehicle(JsonLevelEntity obj)
    {
        GameObject playerVehicle = GenVehicle(obj);
        VehicleEngine engine = playerVehicle.GetComponent<VehicleEngine>();
        if (obj.type == EntityType.PlayerHelicopter)
        {
            engine.rotSpeedFactor = 2;
        }


        double sp = obj.speedFactor;
        if (sp <= 0)
        {
            sp = 1;
        }

        engine.speedFactor = (float)sp;

        CharacterAnimationController cac = playerVehicle.GetComponentInChildren<CharacterAnimationController>();
        if (obj.type == EntityType.PlayerHelicopter)
        {
            cac.CrouchAim();
        }

        return playerVehicle;
    }

    /// <summary>
    /// Speed factors of zero or less become 1. Cars multiply CarAI.maxSpeed by the factor, while
    /// helicopters set the engine's speedFactor directly.
    /// </summary>
    private GameObject LoadEnemyVehicle(JsonLevelEntity obj)
    {
        GameObject gameObject = GenVehicle(obj);
        VehicleEngine engine = gameObject.GetComponent<VehicleEngine>();
        double sp = obj.speedFactor;
        if (sp <= 0)
        {
            sp = 1;
        }
        if (obj.type == EntityType.EnemyCar)
        {
            CarAI ai = gameObject.GetComponent<CarAI>();

            ai.maxSpeed *= (float)sp;
        }
        else if (obj.type == EntityType.EnemyHelicopter)
        {
            engine.speedFactor = (float)sp;
        }

        return gameObject;
    }

    //生成载具
    private GameObject GenVehicle(JsonLevelEntity entityJson)
    {
        // Instantiates the vehicle at the entity's pose and links any event AI to its entity data.
        GameObject vehicle = GameObject.Instantiate(getEntityPrefab(entityJson), entityJson.GetRealPosition(), Quaternion.Euler(entityJson.GetRealRotation())) as GameObject;


        CharactorEventAI ai = vehicle.GetComponent<CharactorEventAI>();
        if (ai != null)
        {
            ai.SetLevelEntity(entityJson, BfEvent.DefaultSignalBoss());
        }

        return vehicle;
    }

    private GameObject getEntityPrefab(JsonLevelEntity obj)
    {
        // EnemySoldier draws one of four bodies, "Enemy0" to "Enemy3", with the "_Y" suffix when
        // IsGoodPhone is false; r = 2 gives "Prefabs/Character/Enemy2_Y". Types without a table
        // entry return null.
        string path;

        entityPath.TryGetValue(obj.type, out path);
        if (obj.type == EntityType.EnemySoldier)
        {
            int r = UnityEngine.Random.Range(0, 4);
            string bodyPath = "Prefabs/Character/Enemy" + r;
            if (!DoodlePlatform.IsGoodPhone())
            {
                bodyPath = bodyPath + "_Y";
            }

            return jalriNor.Unity.SingletonScript<PrefabManager>.Instance.Get(bodyPath);
        }
        else if (path != null)
        {
            return jalriNor.Unity.SingletonScript<PrefabManager>.Instance.Get(path);
        }


        return null;
    }

    /// <summary>
    /// Forwards the signal to every AI gathered by the last LoadOldLevelEntities call.
    /// </summary>
    public void Signal(string signal)
    {
        foreach (CharactorEventAI ai in eventsAI)
        {
            ai.Signal(signal);
        }
    }

    /// <summary>
    /// Holds the level type and the time from the bean's TimeSec; targetScore is never set in this
    /// class.
    /// </summary>
    public struct CurrentLevelInfo
    {
        public LevelType type;
        public float levelTime;
        public int targetScore;
    }

    /// <summary>
    /// Returns a copy, so changes made by callers do not reach the loader's field.
    /// </summary>
    public CurrentLevelInfo GetCurrentLevelInfo()
    {
        return currentLevelInfo;
    }
}
