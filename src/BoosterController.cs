/*
 * Base for a booster button; subclasses store the count, give the cooldown length and show the buy
 * window. Click opens the buy window at zero; otherwise UseBooster spends one and runs CoolDownC,
 * which drains the coolDown fill, redraws the button and calls FinishedBooster. The isBooster flag
 * blocks clicks until then.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Unity;
using jalriNor.Async;

public abstract class BoosterController : MonoBehaviour
{
	public UISprite normal;
	public UISprite coolDown;
	public UISprite signAdd;
	public UILabel lbNum;
	public GameObject bgNum;

	private BFModel model;
	private bool isBooster = false;


	protected abstract int GetBoosterNum();
	protected abstract void SetBoosterNum(int value);
	protected abstract float CooldownDuration();
	protected abstract void ShowBuyBoosterWin();

	void Start()
	{
		coolDown.fillAmount = 0;
		UpdateBoosterNum(GetBoosterNum());
	}

	void Update()
	{
	}

	/// <summary>
	/// Writes num back through the subclass and redraws: the count and its background show only for
	/// positive counts, the add sign only at zero.
	/// </summary>
	public void UpdateBoosterNum(int num)
	{
		SetBoosterNum(num);
		lbNum.text = "" + num;
		coolDown.gameObject.active = false;
		signAdd.gameObject.active = (num == 0);
		lbNum.gameObject.active = (num > 0);
		bgNum.active = (num > 0);
	}

	protected virtual void UseBooster()
	{
		if (isBooster || GetBoosterNum() <= 0)
		{
			return;
		}

		SetBoosterNum(GetBoosterNum() - 1);
	    lbNum.text = GetBoosterNum().ToString();

		isBooster = true;
		SingletonScript<Handler>.Instance.StartCoroutineWrapper(CoolDownC());
	}

	private System.Collections.IEnumerator CoolDownC()
	{
		coolDown.gameObject.active = true;
		coolDown.fillAmount = 1;
		float duration = CooldownDuration();

		// Fill drops 0.01 after each of 100 waits of duration/100, so a 5 s cooldown waits 0.05 s
		// per step.
		for (int i = 1; i <= 100; i++ )
		{
			yield return new WaitForRealSeconds(duration / 100.0f);
			coolDown.fillAmount = 1 - i / 100.0f;
		}

		coolDown.fillAmount = 0;
		coolDown.gameObject.active = false;
		UpdateBoosterNum(GetBoosterNum());

		FinishedBooster();
	}

	protected virtual void FinishedBooster()
	{
		isBooster = false;
	}

	public virtual void BuyBooster()
	{
		SetBoosterNum(GetBoosterNum() + 3);
		UpdateBoosterNum(GetBoosterNum());
	}

	public void Click()
	{
		if (isBooster)
		{
			return;
		}

		// Only an exact zero opens the buy window; a negative count goes to UseBooster, which
		// returns without doing anything.
		if (GetBoosterNum() == 0)
		{
			ShowBuyBoosterWin();
		}
		else
		{
			UseBooster();
		}
	}

	public void ResetStatus()
	{
		UpdateBoosterNum(GetBoosterNum());
	}

	public bool IsBooster()
	{
		return isBooster;
	}
}
