/*
 * When an enemy wakes, this finds six bones of its rig by fixed hierarchy paths. It gives each
 * bone a box collider sized and offset for that body part, plus a receiver that records the enemy
 * root and which organ it stands for (body, head or limb). The head bone is then handed to the
 * SoldierAI on the same object. Start and Update do nothing.
 */
using UnityEngine;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

public class EnemyColliderManager : MonoBehaviour {

    public EnemyColliderManager() {
    }

    // Use this for initialization
    void Awake() {
		
        // Find returns null when a path does not match, and the .gameObject access would then
        // throw, so the rig must use exactly these bone names.
        Transform chest = transform.Find("enemy/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
        AddCollider(chest.gameObject, new Vector3(0.67f, 0.30f, 0.40f), Vector3.zero);
        AddReceiver(chest.gameObject, GlobalConfig.BodyOrgan.Body);
        
        Transform head = transform.Find("enemy/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
        // The center is shifted 0.1 along the bone's local x axis rather than sitting on the
        // joint.
        AddCollider(head.gameObject, new Vector3(0.25f, 0.20f, 0.20f), new Vector3(-0.1f,0f,0f));
        AddReceiver(head.gameObject, GlobalConfig.BodyOrgan.Head);
        
        Transform leftThigh = transform.Find("enemy/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh");
        AddCollider(leftThigh.gameObject, new Vector3(0.45f, 0.20f, 0.20f), new Vector3(-0.3f, 0f, 0f));
        AddReceiver(leftThigh.gameObject, GlobalConfig.BodyOrgan.Limb);
        
        Transform leftCalf = transform.Find("enemy/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh/Bip001 L Calf");
        AddCollider(leftCalf.gameObject, new Vector3(0.36f, 0.16f, 0.18f), new Vector3(-0.30f, 0f, 0f));
        AddReceiver(leftCalf.gameObject, GlobalConfig.BodyOrgan.Limb);
        	
        Transform rightThigh = transform.Find("enemy/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh");
        AddCollider(rightThigh.gameObject, new Vector3(0.45f, 0.20f, 0.20f), new Vector3(-0.3f, 0f, 0f));
        AddReceiver(rightThigh.gameObject, GlobalConfig.BodyOrgan.Limb);
        
        Transform rightCalf = transform.Find("enemy/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh/Bip001 R Calf");
        AddCollider(rightCalf.gameObject, new Vector3(0.36f, 0.16f, 0.18f), new Vector3(-0.30f, 0f, 0f));
        AddReceiver(rightCalf.gameObject, GlobalConfig.BodyOrgan.Limb);

		
        // This needs a SoldierAI on the same object, since GetComponent returns null otherwise and
        // the assignment throws.
        SoldierAI soldierAI = GetComponent<SoldierAI>();
        soldierAI.lineCastTest = head;
    }
    
    private void AddCollider(GameObject obj, Vector3 size, Vector3 center)
    {
        BoxCollider col = obj.GetComponentOrNew<BoxCollider>();
        col.center = center;
        // Center and size are written on whatever collider is returned, replacing any earlier
        // values.
        col.size = size;
    }

    private void AddReceiver(GameObject obj, GlobalConfig.BodyOrgan organ)
    {
        EnemyColliderReceiver receiver = obj.GetComponentOrNew<EnemyColliderReceiver>();
        // Every receiver points back to this root object, so a hit on any bone can be traced to
        // the whole enemy.
        receiver.enemy = transform.gameObject;
        receiver.organ = organ;
    }

    void Start () {

    }
	
    void Update () {

    }
}
