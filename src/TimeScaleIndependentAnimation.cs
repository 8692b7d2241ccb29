/*
 * Drives a legacy Animation state by hand, advancing its normalized time from the deltaTime
 * inherited from TimeScaleIndependentUpdate instead of letting the Animation component play it.
 * Play picks and resets a state, and Update moves it forward and handles its end.
 */
using System;
using UnityEngine;

public class TimeScaleIndependentAnimation : TimeScaleIndependentUpdate
{
    public bool playOnStart;
    public string playOnStartStateName;
    private AnimationState currentState;
    private Action currentCompletionHandler;

    private float elapsedTime;
    private bool playing;

    // Use this for initialization
    private void Start()
    {
        if (playOnStart) Play(playOnStartStateName);
    }

    protected override void Update()
    {
        base.Update();

        if (playing && currentState != null)
        {
            elapsedTime += deltaTime;

            // Example: a 2-second state after 0.5 seconds gets a normalizedTime of 0.25.
            currentState.normalizedTime = elapsedTime/currentState.length;

            if (elapsedTime >= currentState.length)
            {
                currentState.normalizedTime = 1;
                playing = false;
                // A looping state restarts through Play with no handler, so a completion handler
                // is only ever called for non-looping states.
                if (currentState.wrapMode == WrapMode.Loop)
                    Play(currentState.name);
                else if (currentCompletionHandler != null)
                    currentCompletionHandler();
            }
        }
    }

    public void Play(string stateName, Action completionHandler = null)
    {
        elapsedTime = 0;
        currentState = animation[stateName];
        animation.Stop();
        animation.clip = currentState.clip;
        currentState.normalizedTime = 0;
        currentState.enabled = true;
        currentState.weight = 1;
        currentCompletionHandler = completionHandler;
        playing = true;
    }
}
