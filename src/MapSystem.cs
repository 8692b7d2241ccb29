/*
 * Places radar icons for tracked targets around the player. AddIcon and RemoveIcon keep two
 * parallel lists, so the target at index i owns the icon at the same index. Update, throttled by a
 * timer, turns each target's position relative to the player into an icon offset inside this map,
 * clamped to a circle and rotated against the camera's yaw.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSystem : SingletonMonoBehaviour<MapSystem>
{
    /// <summary>
    /// World distance that maps to the edge of the radar: dividing by MaxSize and then by 2 turns
    /// 20 units into an offset of 0.5, the clamp radius.
    /// </summary>
    const float MaxSize = 20f;

    private Transform player;

    private List<Transform> enemies = new List<Transform>();
    private List<UIAnchor> icons    = new List<UIAnchor>();

    private TimeAcc timeAcc = new TimeAcc(0.2f, false);

    
    private void Awake()
    {
        _instance = this;
    }

    
    private void Start()
    {
        // Read in Start rather than Awake, so the PlayerMotor singleton has already run its own
        // Awake.
        player = SingletonMonoBehaviour<PlayerMotor>.Instance.transform;
    }


    private void Update()
    {
        if (timeAcc.Update(Time.deltaTime))             // check every 0.2s
        {
	        for (int i=0; i<enemies.Count; i++)
            {
	            if (enemies[i] == null) continue;			// copes with enemies being cleared in situations
                
                float x = (enemies[i].position.x - player.position.x)/MaxSize/2f;
                float z = (enemies[i].position.z - player.position.z)/MaxSize/2f;

                float length = Mathf.Sqrt(x*x + z*z);
                // Targets beyond the radius are pulled onto its rim and keep their direction. A
                // target 30 and 40 units away gives x 0.75, z 1.0 and length 1.25, so multiply is
                // 0.4 and the icon sits at 0.3, 0.4.
                if (length>0.5f)
                {
                    float multiply = 0.5f/length;
                    x *= multiply;
                    z *= multiply;
                    length = 0.5f;
                }

                Vector3 pos = new Vector3(x, 0, z);
                Transform temp = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform;

                // Rotating by the negative camera yaw keeps the radar aligned with the view rather
                // than with the world axes.
                pos = Quaternion.Euler(0, -temp.eulerAngles.y, 0)*pos;
                icons[i].relativeOffset = new Vector2(pos.x, pos.z);
            }
        }
    }

    // adding an icon to track a target
	public void AddIcon (Transform owner)
    {
        // A target that is already tracked is ignored, so each owner has at most one icon.
        if (enemies.Contains(owner)) {
            return;
        }
    
        GameObject iconObject = GameObjectHelper.Initiate("UIPanel/radar_icon");

        iconObject.transform.parent = transform;
        UIAnchor anchor = iconObject.GetComponent<UIAnchor>();
        UIStretch stretch = iconObject.GetComponent<UIStretch>();

        iconObject.GetComponent<MapPlayer>().rotateTarget = owner;
        anchor.relativeOffset = Vector2.zero;
        anchor.container = gameObject;
        // The anchor keeps reapplying relativeOffset, which Update rewrites on every tick.
        anchor.runOnlyOnce = false;

        stretch.relativeSize = new Vector2(0.07f, 0.07f);
        stretch.container = gameObject;

        enemies.Add(owner);
        icons.Add(anchor);
    }

    public void RemoveIcon (Transform owner)
    {
        if (enemies.Contains(owner))
        {
            // The same index is removed from both lists to keep them aligned, and then the icon
            // object is destroyed. An unknown owner does nothing.
            int index = enemies.IndexOf(owner);
		    UIAnchor anchor = icons[index];

            enemies.RemoveAt(index);
            icons.RemoveAt(index);

            Destroy(anchor.gameObject);
        }
    }

    public void Hide() {
        gameObject.SetActiveRecursively(false);
    }
}
