using UnityEngine;

/// <summary>
/// Root of the brinenor pages, kept across scene loads: global pages go under fixedRoot, dialogs
/// under popupRoot, the others under normalRoot.
/// </summary>
public class TTUIRoot : MonoBehaviour
{
	private static TTUIRoot instance;

	public Transform fixedRoot;
	public Transform popupRoot;
	public Transform normalRoot;

	/// <summary>
	/// Created on first use, and again after the root has been destroyed.
	/// </summary>
	public static TTUIRoot Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("TTUIRoot").AddComponent<TTUIRoot>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		fixedRoot = AddRoot("FixedRoot");
		normalRoot = AddRoot("NormalRoot");
		popupRoot = AddRoot("PopupRoot");
		DontDestroyOnLoad(gameObject);
	}

	private Transform AddRoot(string name)
	{
		Transform root = new GameObject(name).transform;
		root.parent = transform;
		root.localPosition = Vector3.zero;
		root.localScale = Vector3.one;
		return root;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
