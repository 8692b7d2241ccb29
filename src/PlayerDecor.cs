/*
 * Keeps the first-person weapon in the player's hand: which configured weapons are equipped, one
 * cached model per weapon, and swaps between guns and a grenade. Awake records an equipped flag
 * per config entry. Reading any gun-point property first calls InitGunPoint, which picks the
 * starting gun and runs SetGun. A switch sets isSwitching and asks HandAnimationController to play
 * the swap. Its callback returns the hand to idle, refreshes ammo and clears the flag, while a
 * coroutine attaches the new model 0.05 s later. SetGun also looks up the named child transforms
 * that the properties hand out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Manager;
using jalriNor.Unity.GameObjects;

public class PlayerDecor : SingletonMonoBehaviour<PlayerDecor> {
        /// <summary>
        /// GetGunType only yields Pistol, AK, M4 or G28; Grenade is set only by SetGrenade.
        /// </summary>
        public enum EquipGunType
        {
        M4, AK, G28, Pistol, Grenade
        }

        [SerializeField]
        private Transform handGunHold;
        [HideInInspector]
        public HandAnimationController handAnimationController;

        private GameObject fireEffectPoint;
        private GameObject shellSpawnPos;
        private GameObject gunAimPoint;
        private Camera camZoomIn;
        private GameObject gunSmoke;
        private Transform glass;
        private Transform magClip;
        private Transform gunHolder;
        private Vector3 originClipPos;
        private Vector3 originClipEuler;
        /// <summary>
        /// True from the start of a switch until the hand animation's callback runs; SwitchGun
        /// (except from a grenade) and SwitchGrenade return early while it is set.
        /// </summary>
        private bool isSwitching;
        public bool IsSwitching { get { return isSwitching; } }
        private EquipGunType gunType;
        public EquipGunType GunType { get { return gunType; } }
        public bool IsPistol { get { return gunType == EquipGunType.Pistol; } }

        private Transform currentWeapon;

        /// <summary>
        /// The grenade model, held or parked; set to null when thrown so the next SetGrenade
        /// creates a fresh one.
        /// </summary>
        private Transform grenade;
        /// <summary>
        /// One instance per weaponList index, filled lazily by SetGun and reused, so a gun's
        /// GunParm state lasts across switches.
        /// </summary>
        private GameObject[] gunGameObjs;
        /// <summary>
        /// Reading this or any sibling property before a gun is set triggers the initial weapon
        /// setup.
        /// </summary>
        public GameObject GunSmoke
        {
            get
            {
                InitGunPoint();
                return gunSmoke;
            }
        }
        public Camera CamZoomIn
        {
            get
            {
                InitGunPoint();
                return camZoomIn;
            }
        }
        public GameObject GunAimPoint
        {
            get
            {
                InitGunPoint();
                return gunAimPoint;
            }
        }
        public GameObject FireEffectPoint
        {
            get
            {
                InitGunPoint();
                return fireEffectPoint;
            }
        }
        public GameObject ShellSpawnPos
        {
            get
            {
                InitGunPoint();
                return shellSpawnPos;
            }
        }

        private GunParm currentGunParm;
        public GunParm CurrentGunParm
        {
            get
            {
                InitGunPoint();
                return currentGunParm;
            }
        }

        /// <summary>
        /// Index into weaponList of the last gun set; kept while a grenade is held, so
        /// SwitchDefaultGun and SwitchGun return to it.
        /// </summary>
        private int gunIdx = 0;

        private BFWeapon weapon { get { return BFController.Instance.model.Weapon; } }

        private List<WeaponBean> weaponList;
        /// <summary>
        /// Parallel to weaponList; equipedNum counts its true entries, and SwitchGun needs at least
        /// two.
        /// </summary>
        private bool[] isEquiped;
        private int equipedNum;

        protected override void Awake()
        {
            base.Awake(); SingletonMonoBehaviour<PlayerDecor>._instance = this;
            handAnimationController = GetComponentInChildren<HandAnimationController>();
            weaponList = PMConfigReader.Instance.weapon.ListBean;

            // These flags are written only here, so they reflect the equipment at Awake.
            isEquiped = new bool[weaponList.Count];
            equipedNum = 0;
            for (int i = 0; i < isEquiped.Length; i++)
            {
                isEquiped[i] = weapon.IsEquip(weaponList[i].StringID);
                if (isEquiped[i])
                {
                    equipedNum++;
                }
            }
        }

        void Start() {

        }

        public void HideGlass()
        {
            if (glass != null)
            {
                glass.active = false;
            }

        }

        /// <summary>
        /// Two IDs map to each type, e.g. "Weapon_6" gives AK; any other ID also falls back to AK.
        /// </summary>
        private EquipGunType GetGunType(int idx)
        {
            switch (weaponList[idx].StringID)
            {
                case "Weapon_1":
                case "Weapon_5":
                    return EquipGunType.Pistol;
                case "Weapon_2":
                case "Weapon_6":
                    return EquipGunType.AK;
                case "Weapon_3":
                case "Weapon_7":
                    return EquipGunType.M4;
                case "Weapon_4":
                case "Weapon_8":
                    return EquipGunType.G28;
            }
            return EquipGunType.AK;
        }

        public void InitGunPoint()
        {
            // fireEffectPoint is assigned by SetGun, so it serves as the initialised flag and
            // later calls return at once.
            if (fireEffectPoint != null) return;
            MySceneParm parm = jalriNor.Unity.Scenes.SceneManager.Instance.GetSceneParam("Loading") as MySceneParm;
            // The cache must exist before SetGun indexes it.
            gunGameObjs = new GameObject[weaponList.Count];
            gunIdx = 0;
            // A training level always starts with Weapon_1; otherwise the model's equipped machine
            // gun is converted to a list index.
            bool isTrainLevel = parm != null && parm.IsTrainLevel();
            if (isTrainLevel)
            {
                SetGun(PMConfigReader.Instance.weapon.stringID2Idx("Weapon_1"));
            }
            else
            {
                SetGun(PMConfigReader.Instance.weapon.stringID2Idx(weapon.MachineGunEuip()));
            }
        }

        void Update() {
        }

        /// <summary>
        /// Puts the magazine back under the gun holder at the local pose recorded in SetGun.
        /// </summary>
        public void ResumClip() 
        {
            if (magClip != null)
            {
                magClip.parent = gunHolder;
                magClip.localPosition = originClipPos;
                magClip.localEulerAngles = originClipEuler;
            }
        }

        /// <summary>
        /// Replays a switch to the current gunIdx, e.g. to leave the grenade for the last gun; it
        /// has no isSwitching guard.
        /// </summary>
        public void SwitchDefaultGun()
        {
            isSwitching = true;
            HandAnimationController.Instance.SwitchGun(GetGunType(gunIdx), () => {
                HandAnimationController.Instance.Idle();
                if (FireButtonHandler.Instance.updateAmmo != null)
                {
                    FireButtonHandler.Instance.updateAmmo();
                }
                isSwitching = false;
            });
            StartCoroutine(SwichGunC(gunIdx));
        }

        public void SwitchGun()
        {
            // While a grenade is held the guard is skipped, so the player can always go back to a
            // gun.
            if (gunType != EquipGunType.Grenade)
            {
                // Since && binds tighter than ||, this refuses when a switch is running, or when
                // fewer than two weapons are equipped and EnableAllGun is off.
                if (isSwitching || equipedNum < 2 && PrefabSingleton<DebugConfig>.Instance.EnableAllGun == false)
                {
                    return;
                }
            }
            isSwitching = true;
            // NextGunType and NextGunIdx read the same state, so the animation and the model
            // agree; from a grenade both give gunIdx.
            HandAnimationController.Instance.SwitchGun(NextGunType(), () => {
                HandAnimationController.Instance.Idle();
                if (FireButtonHandler.Instance.updateAmmo != null)
                {
                    FireButtonHandler.Instance.updateAmmo();
                }
                isSwitching = false;
            });
            StartCoroutine(SwichGunC(NextGunIdx()));
        }

        public void SwitchGrenade()
        {
            if (isSwitching) return;
            PlayingTutorialManager.Instance.Signal("use_grenade");
            isSwitching = true;
            SoundManager.Instance.Play(SoundURI.fx_grenade_switch);
            HandAnimationController.Instance.SwitchGun(EquipGunType.Grenade, () =>
            {
                isSwitching = false;
                HandAnimationController.Instance.Idle();
                if (FireButtonHandler.Instance.updateAmmo != null)
                {
                    FireButtonHandler.Instance.updateAmmo();
                }
            });
            // Unlike guns, the grenade model is attached at once, not after the coroutine's delay.
            SetGrenade();
        }

        private int NextGunIdx()
        {
            if (gunType == EquipGunType.Grenade)
            {
                return gunIdx;
            }
            // With four entries, gunIdx 1 and equipped {0,1,3}: next is 2, not equipped, then 3,
            // which is returned. If the current gun is the only one equipped, the loop wraps back
            // to gunIdx.
            int next = (gunIdx + 1) % weaponList.Count;
            while (true)
            {
                if (IsEquip(next))
                {
                    break;
                }
                next = (next + 1) % weaponList.Count;
            }
            return next;
        }
        private EquipGunType NextGunType()
        {
            return GetGunType(NextGunIdx());
        }
        IEnumerator SwichGunC(int idx)
        {
            // The model swap waits 0.05 s into the hand animation.
            yield return new WaitForSeconds(.05f);

            SetGun(idx);

            yield return null;
        }
        public void SetGrenade()
        {
            // The grenade parked by a switch is taken up again; a new one is created only after a
            // throw. The held gun is parked, not destroyed.
            if (grenade == null)
            {
                grenade = GameObjectHelper.Initiate("Prefabs/Weapon/Grenade").transform;
            }
            if (currentWeapon != null)
            {
                currentWeapon.parent = null;
                // Parked far from the scene and unparented rather than destroyed, so the instance
                // can be reused.
                currentWeapon.position = new Vector3(-10000, -10000, -1000);
            }
            currentWeapon = grenade;
            // The held grenade carries no Rigidbody or GrenadeDetector; ThrowGrenadeC adds them at
            // release.
            currentWeapon.gameObject.RemoveComponent<Rigidbody>();
            currentWeapon.gameObject.RemoveComponent<GrenadeDetector>();
            gunType = EquipGunType.Grenade;
            // Same layer and hand attachment as guns get in SetGun.
            GameObjectHelper.SetLayer(grenade, LayerMask.NameToLayer("ui_controller"), true);
            GameObjectHelper.AddChild(handGunHold, grenade);
        }

        public void ThrowGrenade()
        {
            StartCoroutine(ThrowGrenadeC());
        }
        IEnumerator ThrowGrenadeC()
        {
            // The thrown grenade is no longer the held weapon, so a later switch neither parks nor
            // takes it up again.
            Transform thrown = currentWeapon;
            currentWeapon = grenade = null;
            // The grenade is released 0.5 s after the call.
            yield return new WaitForSeconds(.5f);
            thrown.parent = null;
            Camera camScene = GlobalReference.Instance.camScene;
            // It starts at the scene camera and takes its orientation.
            thrown.position = camScene.transform.position;
            thrown.rotation = Quaternion.identity;
            thrown.eulerAngles = camScene.transform.eulerAngles;
            var detector = thrown.gameObject.AddComponent<GrenadeDetector>();
            var rd = thrown.gameObject.GetComponentOrNew<Rigidbody>();
            // Kinematic, so the Rigidbody does not simulate; motion comes from detector.Move.
            rd.isKinematic = true;
            GameObjectHelper.SetLayer(thrown, LayerMask.NameToLayer("Default"), true);
            Vector3 velocity = GlobalReference.Instance.camScene.transform.forward * 9;
            // forward is a unit vector, so the grenade moves at 9 × 2 = 18 units per second along
            // the camera's view.
            detector.Move(velocity * 2);
            // One grenade is deducted from the player's props at release.
            BFController.Instance.model.Props.ChangeGrenade(-1);
        }

        /// <summary>
        /// Parks the current model, then takes idx's cached instance or creates it from
        /// "Prefabs/Weapon/" plus the weapon's StringID. Each prefab needs children named
        /// Dummy_gun_fire, ShellEjectPosition, AimPoint, CameraAim (with a Camera) and Smoke_gun.
        /// </summary>
        void SetGun(int idx)
        {
            gunIdx = idx;
            if (currentWeapon != null)
            {
                currentWeapon.parent = null;
                currentWeapon.position = new Vector3(-10000,-10000, -1000);
            }

            Transform cur;
            bool isFirstSet = false;
            if (gunGameObjs[idx] != null)
            {
                cur = gunGameObjs[idx].transform;
            }
            else
            {
                isFirstSet = true;
                // gunIdx equals idx here, as it was assigned above.
                cur = GameObjectHelper.Initiate("Prefabs/Weapon/" + weaponList[gunIdx].StringID).transform;
                gunGameObjs[idx] = cur.gameObject;
            }
            currentWeapon = cur;
            gunType = GetGunType(idx);
            currentGunParm = cur.GetComponent<GunParm>();
            currentGunParm.stringID = weaponList[idx].StringID;
            if (isFirstSet == true)
            {
                // Ammo is initialised only when the instance is created, so switching away and
                // back keeps the remaining ammo.
                currentGunParm.InitAmmo();
            }
            var anim = cur.GetComponentInChildren<Animation>();
            anim.Play();
            // The switch sound plays only once the mission has begun, so the initial setup stays
            // silent.
            if (SingletonMonoBehaviour<LevelMissionManager>.Instance.IsBegin())
            {
                SoundManager.Instance.PlayOneShot(currentGunParm.switchSound);
            }
            GameObjectHelper.SetLayer(cur, LayerMask.NameToLayer("ui_controller"), true);
            GameObjectHelper.AddChild(handGunHold, cur);

            fireEffectPoint = cur.FindChild("Dummy_gun_fire").gameObject;
            shellSpawnPos = cur.FindChild("ShellEjectPosition").gameObject;
            gunAimPoint = cur.FindChild("AimPoint").gameObject;
            camZoomIn = cur.FindChild("CameraAim").GetComponent<Camera>();
            gunSmoke = cur.FindChild("Smoke_gun").gameObject;
            gunHolder = cur.FindChild("Gun_M4A1_2");
            
            // Glass and the clip are optional children under Gun_M4A1_2; when missing they stay
            // null, which every use checks.
            glass = cur.Find("Gun_M4A1_2/Glass001");
            magClip = cur.Find("Gun_M4A1_2/Object205");
            if (magClip != null)
            {
                originClipPos = magClip.localPosition;
                originClipEuler = magClip.localEulerAngles;
            }

            if (glass != null)
            {
                glass.active = false;
            }

            // The zoom camera and aim point start hidden on every switch.
            camZoomIn.gameObject.active = false;
            gunAimPoint.active = false;

            SingletonMonoBehaviour<AimCrossEffect>.Instance.SnapValue();
        }

        public Vector2 GetGunAimCrossScreenPos()
        {
            // Reading GunAimPoint runs InitGunPoint first, so camZoomIn is set before the aim
            // point is projected to the screen through it.
            GunAimPoint.active = false;
            return camZoomIn.WorldToScreenPoint(GunAimPoint.transform.position);
        }

        bool IsEquip(int idx)
        {
            // The debug flag EnableAllGun makes every weapon count as equipped.
            return PrefabSingleton<DebugConfig>.Instance.EnableAllGun || isEquiped[idx];
        }
    }
