/*
 * Keeps UI elements over world objects. Add parents a UI under the aim cross's parent and stores
 * it with its object and offset; each Update, once the scene camera exists, projects object plus
 * offset to the screen and either writes a screen fraction into the UI's anchor or converts the
 * point through the UI camera. Remove only hides the UI and keeps the record.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldObjectUIManager : SingletonMonoBehaviour<WorldObjectUIManager>
{
	private struct Record
	{
		public GameObject worldObj;
		public GameObject ui;
		public Vector3 offset;

		public Record(GameObject worldObj, GameObject ui, Vector3 offset)
		{
			this.worldObj = worldObj;
			this.ui = ui;
			this.offset = offset;
		}
	}

	private List<Record> records = new List<Record>();

	protected override void Awake()
	{
		base.Awake();
		
		_instance = this;
	}

	void Start()
	{
	}

	void Update()
	{
		if (SingletonMonoBehaviour<GlobalReference>.Instance != null && SingletonMonoBehaviour<GlobalReference>.Instance.camScene != null)
		{
			foreach (Record record in records)
			{
				GameObject worldObj = record.worldObj;
				// A hidden UI stays hidden: this check skips it every frame, which is how Remove
				// takes effect.
				if (worldObj == null || worldObj.active == false || record.ui.active == false)
				{
					record.ui.active = false;
					continue;
				}

				Vector3 worldObjPos = worldObj.transform.position + new Vector3(record.offset.x, record.offset.y, 0f);
				Vector3 destPos = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.WorldToScreenPoint(worldObjPos);

				UIAnchor anchor = record.ui.GetComponent<UIAnchor>();

				if (anchor != null)
				{
					// An anchor takes fractions of the screen: a point at (960, 540) on 1920 by
					// 1080 gives (0.5, 0.5).
					float x = destPos.x / Screen.width;
					float y = destPos.y / Screen.height;
					anchor.runOnlyOnce = false;
					anchor.relativeOffset.x = x;
					anchor.relativeOffset.y = y;
				}
				else
				{
					destPos = SingletonMonoBehaviour<UIManager>.Instance.uiCamera.ScreenToWorldPoint(destPos);
					destPos.z = 0f;
					record.ui.transform.position = destPos;
				}
				
			}
		}
	}

	public void Add(GameObject obj, GameObject ui, Vector2 offset)
	{
		// 3D UI放在有透视的UI摄像机中才有近大远小
		ui.transform.parent = SingletonMonoBehaviour<UIManager>.Instance.aimPointCross.transform.parent;
		ui.transform.localScale = Vector3.one;
		records.Add(new Record(obj, ui, offset));
	}

	public void Remove(GameObject obj)
	{
		foreach (Record record in records)
		{
			if (record.worldObj == obj)
			{
				record.ui.active = false;
			}
		}
	}

}
