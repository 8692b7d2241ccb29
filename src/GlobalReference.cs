/*
 * Holds player, camera and look-target references, with this component stored as the shared
 * instance.
 */
using UnityEngine;

public class GlobalReference : SingletonMonoBehaviour<GlobalReference> {
    public GameObject player;
    public Camera camNormalAim;
    public Camera camScene;
    public Transform playerLook;

    protected override void Awake() {
        base.Awake();
        // Assigned after base.Awake, so this object is the stored instance whatever the base set.
        _instance = this;
    }
}
