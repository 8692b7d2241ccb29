/*
 * Low-HP warning. `SetBlood` shows or hides a pulsing blood overlay, switches the low-HP sound,
 * and calls the optional health-kit blink callbacks that other code assigns.
 */
using UnityEngine;

public class UIDangerWarn : SingletonMonoBehaviour<UIDangerWarn>{

	public GameObject bgBlood;

	TweenAlpha tween;

	public EventDelegate.Callback healthKitBlink;
	public EventDelegate.Callback healthKitStopBlink;


    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

	// Use this for initialization
	void Start () {
		// The tween is created here and pulses alpha between 1 and 0.2 each second. Start must run
		// before `SetBlood(true)` uses it.
		tween = bgBlood.AddComponent<TweenAlpha>();
		tween.from = 1f;
		tween.to = 0.2f;
		tween.duration = 1f;
		tween.style = UITweener.Style.PingPong;
		tween.ResetToBeginning();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetBlood(bool isWarn)
	{
		// Hiding the overlay ends the visible pulse. Each new warning rewinds the tween so it
		// starts fully opaque.
		bgBlood.SetActive(isWarn);

        if (isWarn)
        {
            tween.ResetToBeginning();
            tween.Play();
            
            SoundManager.Instance.TurnLowHP(true);

            if (healthKitBlink != null)
            {
                healthKitBlink();
            }
        }
        else
        {
            SoundManager.Instance.TurnLowHP(false);

            if (healthKitStopBlink != null)
            {
                healthKitStopBlink();
            }
            
        }
		
	}
}
