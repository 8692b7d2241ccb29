/*
 * Floating indicators for cash, gold and energy changes. `Init` must run first: it finds each
 * label and anchor under this transform and hides them. Each Change method ignores zero, writes
 * the amount with a plus sign for gains, and calls `Tween`. `Tween` slides that anchor vertically
 * for 0.8 s, then refreshes the top bar and hides the indicator. A focus change hides all three at
 * once.
 */
using UnityEngine;
using jalriNor.Unity.GameObjects;

public class UIEffectManager : SingletonMonoBehaviour<UIEffectManager>
{
    UILabel lbBuckNum;
    UILabel lbGoldNum;
    UILabel lbEnergyNum;

    UIAnchor anchorBuck;
    UIAnchor anchorGold;
    UIAnchor anchorEnergy;

    void Awake() 
    {
        _instance = this;
    }

    public void Init()
    {
        // The Change methods and `OnApplicationFocus` use these without null checks, so these
        // children must exist and `Init` must have run.
        lbBuckNum = transform.FindComponent<UILabel>("buck/lb_num");
        lbGoldNum = transform.FindComponent<UILabel>("gold/lb_num");
        lbEnergyNum = transform.FindComponent<UILabel>("energy/lb_num");

        anchorBuck = transform.FindComponent<UIAnchor>("buck");
        anchorGold = transform.FindComponent<UIAnchor>("gold");
        anchorEnergy = transform.FindComponent<UIAnchor>("energy");
		
        anchorBuck.gameObject.SetActiveRecursively(false);
        anchorGold.gameObject.SetActiveRecursively(false);
        anchorEnergy.gameObject.SetActiveRecursively(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 显示钱的变化
    /// </summary>
    public void ChangeCash(int num)
    {
        // A zero change shows nothing.
        if (num == 0)
        {
            return;
        }

        lbBuckNum.text = num.ToString();

        // Losses slide from 0.45 down to 0.1 of relative offset, gains from 0.1 up to 0.45. A
        // change of -20 shows "-20" moving down; 20 shows "+20" moving up.
        if (num < 0)
        {
            Tween(anchorBuck, 0.45f, 0.1f);
        }
        else
        {
            lbBuckNum.text = "+" + num;
            Tween(anchorBuck, 0.1f, 0.45f);
        }
    }

    /// <summary>
    /// 显示金币的变化
    /// </summary>
    public void ChangeGold(int num)
    {
        if (num == 0)
        {
            return;
        }

        // Follows the same rules as `ChangeCash`, on the gold label and anchor.
        lbGoldNum.text = num.ToString();

        if (num < 0)
        {
            Tween(anchorGold, 0.45f, 0.1f);
        }
        else
        {
            lbGoldNum.text = "+" + num;
            Tween(anchorGold, 0.1f, 0.45f);
        }
    }

    /// <summary>
    /// 显示能量的变化
    /// </summary>
    public void ChangeEnergy(int num)
    {
        if (num == 0)
        {
            return;
        }

        // Follows the same rules as `ChangeCash`, on the energy label and anchor.
        lbEnergyNum.text = num.ToString();


        if (num < 0)
        {
            Tween(anchorEnergy, 0.45f, 0.1f);
        }
        else
        {
            lbEnergyNum.text = "+" + num;
            Tween(anchorEnergy, 0.1f, 0.45f);
        }
    }
	void OnApplicationFocus(bool hasFocus)
	{
		// This runs on both losing and regaining focus. It cuts off any indicator mid-tween and
		// re-reads the top bar.
		anchorBuck.gameObject.SetActiveRecursively(false);
		anchorEnergy.gameObject.SetActiveRecursively(false);
		anchorGold.gameObject.SetActiveRecursively(false);
		if(WinTopBar.Instance != null)
		{
			WinTopBar.Instance.Refresh();
		}
	}
    private void Tween(UIAnchor anchor, float fromY, float toY)
    {
        // With `runOnlyOnce` false the anchor keeps applying its offset every frame, so the
        // tweened offset actually moves it.
        anchor.runOnlyOnce = false;
        TweenAnchor tween = NGUITools.AddMissingComponent<TweenAnchor>(anchor.gameObject);
        // Both ends start from the current offset, so only y is animated and x stays put.
        tween.to = tween.from = anchor.relativeOffset;
        tween.from.y = fromY;
        tween.to.y = toY;
        tween.enabled = true;
        tween.tweenFactor = 0f;
        tween.ResetToBeginning();
        tween.style = UITweener.Style.Once;
        tween.duration = 0.8f;
        // Cleared first so repeated changes on the same anchor don't pile up old finish handlers.
        tween.onFinished.Clear();
        EventDelegate.Add(tween.onFinished, delegate
              {
                  if (WinTopBar.Instance != null)
                  {
                      WinTopBar.Instance.Refresh();
                  }
                  anchor.gameObject.SetActiveRecursively(false);
              });
        tween.Play();
        // Activated after Play so the indicator is visible for the whole tween; the finish handler
        // deactivates it.
        anchor.gameObject.SetActiveRecursively(true);
    }
}
