/*
 * Shows one weapon model in WeaponContainer for the store, drawn by the camera named GunCamera.
 * Each prefab is loaded once by StringID and reused, and showing a new weapon hides the previous
 * one. Drags turn the container about Y. On phones where IsGoodPhone is false, showing, upgrade
 * effects and dragging do nothing. The depth methods set the camera depth and then apply it again
 * on each frame for a while.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class StoreWeaponShow : jalriNor.Unity.SingletonScript<StoreWeaponShow> {
    private GameObject currentGun;
    private GameObject container;

    /// <summary>
    /// Holds the spawned weapon objects keyed by StringID. Each one is created once, then hidden or
    /// shown on later calls.
    /// </summary>
    private Dictionary<string, GameObject> guns = new Dictionary<string, GameObject>();

    /// <summary>
    /// An x below -100 means the position has not been captured yet. The first ShowWeapon replaces
    /// it with the container's position, with z set to 0.2.
    /// </summary>
    private Vector3 containerOriginPos = new Vector3(-101f,0,0);

    private Vector3 pistolPos = new Vector3(-0.2f, 0, -0.30f);
    private Transform partileUpgrade;
    private Camera gunCamera;

    private Camera GunCamera {
        get {
            if (gunCamera == null) {
                GameObject camera = GameObject.Find("GunCamera");

                gunCamera = camera.GetComponent<Camera>();
            }

            return gunCamera;
        }
    }

    protected override void Awake() {
        base.Awake();

        container = GameObject.Find("WeaponContainer");
    }

    /// <summary>
    /// Hides the previous gun, then reuses or creates this bean's model on the ui_controller layer.
    /// It parents the model to the container facing -90 degrees about Y at local zero. The
    /// container then moves to pistolPos for type "0_Pistol" and to the captured origin for any
    /// other type.
    /// </summary>
    public void ShowWeapon(WeaponBean bean) {
        if (!DoodlePlatform.IsGoodPhone()) { // 小于1G不显示
            return;
        }

        if (currentGun != null) {
            currentGun.SetActiveRecursively(false);
        }

        currentGun = null;
        guns.TryGetValue(bean.StringID, out currentGun);

        if (currentGun == null) {
            currentGun = GameObjectHelper.Initiate("Prefabs/Weapon/" + bean.StringID);

            GameObjectHelper.SetLayer(currentGun.transform, LayerMask.NameToLayer("ui_controller"), true);

            guns.Add(bean.StringID, currentGun);
        }

        if (containerOriginPos.x < -100) {
            containerOriginPos = container.transform.position;
            containerOriginPos.z = 0.2f;
        }

        currentGun.transform.eulerAngles = new Vector3(0, -90, 0);

        currentGun.transform.parent = container.transform;

        currentGun.gameObject.SetActiveRecursively(true);

        Transform cameraAim = currentGun.transform.FindChild("CameraAim");

        if (cameraAim != null) {
            cameraAim.gameObject.active = false;
        }

        currentGun.transform.localPosition = Vector3.zero;

        if (bean.WeaponType == "0_Pistol") {
            container.transform.position = pistolPos;
        }
        else {
            container.transform.position = containerOriginPos;
        }

        // Unlike CameraAim, AimPoint and Smoke_gun are not null-checked, so every weapon prefab
        // must have both children.
        currentGun.transform.Find("AimPoint").gameObject.active = false;
        currentGun.transform.Find("Smoke_gun").gameObject.SetActiveRecursively(false);
    }

    public void Upgrade() {
        if (!DoodlePlatform.IsGoodPhone()) {
            return;
        }

        // The upgrade particle is created once, then moved back under the container and replayed
        // on each call.
        if (partileUpgrade == null) {
            partileUpgrade = GameObjectHelper.Initiate("Texiao/gun_update").transform;

            GameObjectHelper.SetLayer(partileUpgrade.transform, LayerMask.NameToLayer("ui_controller"), true);
        }

        partileUpgrade.parent = container.transform;
        partileUpgrade.localPosition = Vector3.zero;

        ParticleHelper.Play(partileUpgrade.gameObject);
    }

    public void OnDragGun(GameObject go, Vector2 delta) {
        if (!DoodlePlatform.IsGoodPhone()) { // 小于1G不可拖动
            return;
        }

        if (currentGun == null || container == null) {
            return;
        }

        // Turns the container about Y against the horizontal drag, which turns the shown gun with
        // it.
        container.transform.Rotate(0, -delta.x, 0);
    }

    public void Hide() {
        if (currentGun != null) {
            currentGun.SetActiveRecursively(false);
        }
    }

    public void HideDepth() {
        GunCamera.depth = 0;
        GunCamera.enabled = true;

        StopAllCoroutines();
        StartCoroutine(SetDepth(0));
    }

    /// <summary>
    /// Any nonzero depth puts the camera at depth 1, and 0 goes to HideDepth.
    /// </summary>
    public void ShowDepth(int depth) {
        if (depth == 0) {
            HideDepth();
        }
        else {
            GunCamera.depth = 1;
            GunCamera.enabled = true;

            StopAllCoroutines();
            StartCoroutine(SetDepth(1));
        }
    }

    /// <summary>
    /// Applies the depth again on every frame for 60 frames, overriding other changes to the camera
    /// depth in that time. StopAllCoroutines before each start keeps only the newest request
    /// running.
    /// </summary>
    private IEnumerator SetDepth(int depth) {
        for (int i = 0; i < 60; i++) { // 3000 / 50
            yield return null;

            GunCamera.depth = depth;
        }
    }
}
