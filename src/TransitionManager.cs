/*
 * Full-screen fade overlay that starts inactive. `Transition` hides ads, optionally plays the
 * button sound, then fades the overlay's alpha from 0 to 1 over 0.5 s and runs the callback when
 * the fade ends.
 */
using UnityEngine;
using System.Collections;

public class TransitionManager : SingletonMonoBehaviour<TransitionManager>
{

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Transition(EventDelegate.Callback callback, bool playSound = true)
    {
		DoodlePlatform.HideAds ();
		DoodlePlatform.HideFeatureview();
        if (playSound)
        {
            SoundManager.Instance.Play(SoundURI.fx_btn_play);
        }
        gameObject.SetActive(true);
        // The same tween is reused on later calls; `ResetToBeginning` rewinds it so every
        // transition starts transparent.
        TweenAlpha tween = NGUITools.AddMissingComponent<TweenAlpha>(gameObject);
        tween.from = 0;
        tween.to = 1f;
        tween.duration = 0.5f;
        tween.ResetToBeginning();
        tween.Play();
        // Added as one-shot, so the callback runs once and is removed. Nothing here deactivates
        // the overlay afterwards.
        EventDelegate.Add(tween.onFinished, callback, true);
    }


    IEnumerator TransitionC(EventDelegate.Callback callback)
    {
        yield return new WaitForSeconds(0.5f);
        callback();
    }
}
