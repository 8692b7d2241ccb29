using UnityEngine;
using jalriNor;

/// <summary>
/// Loading-screen singleton. OnBeginProcess adds nothing, so all loading behaviour comes from
/// BaseLoadingManager.
/// </summary>
public class LoadingManager : BaseLoadingManager<LoadingManager>
{
	public GameObject skyCamera;

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
	}

	/// <summary>
	/// Raises the begin process event.
	/// </summary>
	protected override void OnBeginProcess()
	{
	}

}
