/*
 * Eases the scene camera's field of view toward a target each frame by lerping 30% of the
 * remaining gap, with zoom given as a ratio or a direct FOV.
 */
using UnityEngine;

public class AimZoomFovController : jalriNor.Unity.SingletonScript<AimZoomFovController>
{
	Camera sceneCamera;

	float initFov; //初始FOV
	float curFov;
	float targetFov;

	void Start () 
	{
		GetSceneCamera ();

		targetFov = GetSceneCamera ().fov;
	}

	void Update () 
	{
		GetSceneCamera().fov = Mathf.Lerp (GetSceneCamera ().fov, targetFov, 0.3f);
	}

	public Camera GetSceneCamera()
	{
		if (sceneCamera == null) 
		{
			sceneCamera = SingletonMonoBehaviour<GlobalReference>.Instance.camScene;
			// The first lookup also records the starting FOV used as the zoom baseline.
			initFov = sceneCamera.fov;
		}
		return sceneCamera;
	}

	public void OnValueChange(float value)
	{
		targetFov = Ratio2Fov (value);
	}

    public float Ratio2Fov(float value)
	{
        // Ratio 0 gives the starting FOV and 1 subtracts the configured max offset, narrowing the
        // view.
        return initFov - value * PrefabSingleton<GlobalConfig>.Instance.aimZoomFovMaxOffset;
	}

	public void SetTargetFov(float fov)
	{
		targetFov = fov;
		GetSceneCamera ().fov = fov;
	}

	public void Reset()
	{
		OnValueChange (0f);
	}

    //获取当前镜头角度除以初始镜头角度
    public float CurFovDivideInitFov()
    {
        return GetSceneCamera().fov / initFov;
    }
}
