/*
 * Turns a zoom scrollbar into an aim zoom value. The scrollbar's custom value hook snaps small
 * values to zero, shows the value on a scale label, and passes it to AimZoomFovController and
 * FireButtonListener. While FireButtonHandler reports a reload, a change is held back and
 * needRefresh is set instead. Reload and Refresh then replay the zoom by easing from zero to the
 * scrollbar's current value.
 */
using System.Collections;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Aim zoom modifier.
/// </summary>


public class AimZoomModifier : SingletonMonoBehaviour<AimZoomModifier>{
	

	ZScrollBar scrollBar;
	private UILabel scale;
	public float threshold = 0.2f;
	
	AimZoomFovController aimZoomFovController;

	private float reloadScrollBarValue;

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
	}

	// Use this for initialization
	void Start () {
		scrollBar = GetComponent<ZScrollBar>();
		scale = GetComponentInChildren<UILabel>();
		aimZoomFovController = AimZoomFovController.Instance;
		// Values strictly between 0 and threshold become 0, so with a threshold of 0.2 a drag to
		// 0.1 gives 0 while 0.25 passes through unchanged. The scrollbar keeps the returned value.
		scrollBar.customValue = delegate(float value, float lastValue) {
			float ret;
			if (value >0 && value < threshold)
			{
				if(lastValue<value){
					ret = 0f;
				}else{
					ret = 0f;
				}
			}else{
				ret = value;
			}
			this.StopAllCoroutines();
			OnValueChange(ret, true, true);
			return ret;
		};
		scrollBar.thumb.gameObject.SetActiveRecursively(true);
	}

	// Update is called once per frame
	void Update () {

	}

	public float Value() {
		return scrollBar.value;
	}

	private bool needRefresh;
	public void Refresh() {
		if (needRefresh)
		{
			StartCoroutine(RefreshC());
		}
	}

	public void Reload() {
		reloadScrollBarValue = 0;
		AimZoomFovController.Instance.Reset();
		needRefresh = true;
	}

	private IEnumerator RefreshC() {
		float initRatio = this.reloadScrollBarValue;
		float targetRatio = scrollBar.value;
		float duration = 0.1F;
		float start = Time.realtimeSinceStartup;

		float value;
		float ts = 0f;
		// Elapsed time is read from the real-time clock, so Time.timeScale does not change the 0.1
		// second ease. ts is updated after each step, so the last step's ratio is at most 1.
		while (ts <= duration) {
			value = Mathf.Lerp(initRatio, targetRatio, ts / duration);
			AimZoomFovController.Instance.OnValueChange(value);
			ts = Time.realtimeSinceStartup - start;
			yield return null;
		}

		yield return new WaitForSeconds(0.15f);
		needRefresh = false;
	}

    /// <summary>
    /// Raises the value change event.
    /// </summary>
    /// <param name="isUpdateScale">If set to <c>true</c> is update scale.(scroll the scrollbar)</param>
    /// <param name="isStopCoroutine">If set to <c>true</c> is stop coroutine.</param>
    public void OnValueChange(float value, bool isUpdateScale, bool isStopCoroutine) {
        if (isUpdateScale){
            // The "F" format gives two decimals, so 1.5 shows as "1.50x".
            scale.text = value.ToString("F") + "x";
        }

		if(!FireButtonHandler.Instance.isReload) {//do not change fov until reload is completed
				aimZoomFovController.OnValueChange(value);
				FireButtonListener.Instance.AimZoomValueChange(value);
		}else{
			needRefresh = true;
		}
        if (isStopCoroutine) {
            this.StopAllCoroutines();
        }
    }

	public float TargetValue() {
		return scrollBar.value;
	}

	public void Reset() {
		if (scrollBar != null)
		{
			// The null check lets Reset be called before Start has fetched the scrollbar; in that
			// case nothing is reset.
			scrollBar.value = 0;
			AimZoomFovController.Instance.Reset();
		}
	}
}
