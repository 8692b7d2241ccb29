/*
 * Plays named groups of animation fragments, one after another, on every Animation component in
 * this object and its children, and reports when a group ends. AddGroup builds the groups. Each
 * Play variant first stores or drops a completion callback for the group, then StartTask runs
 * PlayGroupC as a coroutine through a Handler singleton. For each fragment, PlayGroupC starts its
 * clip on every Animation that has it and waits the fragment's duration. After the last fragment
 * it runs the callback and clears the group's flag in isPlayings, a map that StartTask and
 * StopCurrentAnimation also write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationHelper<TGroupName> : MonoBehaviour
{
    /// <summary>
    /// Completion callback per group, run by PlayGroupC after the group's last fragment; every Play
    /// variant replaces or removes the entry before starting.
    /// </summary>
    private Dictionary<TGroupName, OnFinished> onFinishedMethods = new Dictionary<TGroupName, OnFinished>();
    /// <summary>
    /// Playing flag per group; a missing key reads as not playing in IsPlaying, and
    /// StopCurrentAnimation or a replaced task clears every entry.
    /// </summary>
    private Dictionary<TGroupName, bool> isPlayings = new Dictionary<TGroupName, bool>();
    private Dictionary<TGroupName, List<AnimFrag>> animationGroups = new Dictionary<TGroupName, List<AnimFrag>>();
    /// <summary>
    /// Filled on first use by PlayGroupC or StopCurrentAnimation and then kept, so Animation
    /// components added to the hierarchy later are not seen by those two methods.
    /// </summary>
    private Animation[] allAnimations;

    protected TGroupName lastPlayName;


    public enum PlayMethod
    {
        CrossFade,
        Play,
    }

    /// <summary>
    /// One step of a group: a clip name and how to start it; PlayGroupC waits either the clip
    /// length divided by speed or, when useCustomClipLength is set, the fixed length.
    /// </summary>
    public class AnimFrag
    {
        public string name;
        private float speed;
        public PlayMethod method;
        public float fadeTime;
        public bool useCustomClipLength;
        public float length;
        public WrapMode wrapMode;
        public float normalizeTime;
        public EventDelegate onStart;

        #region custom speed

        public delegate float CustomSpeed();
        /// <summary>
        /// When set, overrides the stored speed; it is read again each time the fragment starts.
        /// </summary>
        public CustomSpeed customSpeed;

        public float Speed
        {
            get
            {
                if (customSpeed != null) return customSpeed();
                return speed;
            }
        }

        #endregion

        public AnimFrag(string name)
        {
            this.name = name;
            speed = 1;
            method = PlayMethod.Play;
            fadeTime = 0.3f;
            length = 0;
            useCustomClipLength = false;
            wrapMode = WrapMode.Default;
            normalizeTime = 0;
        }

        public AnimFrag(string name, WrapMode mode)
        {
            this.name = name;
            speed = 1;
            method = PlayMethod.Play;
            fadeTime = 0.3f;
            length = 0;
            useCustomClipLength = false;
            wrapMode = mode;
            normalizeTime = 0;
        }

        public AnimFrag(string name, float speed)
        {
            this.useCustomClipLength = false;
            this.name = name;
            this.speed = speed;
            method = PlayMethod.Play;
            fadeTime = 0.3f;
            length = 0;
            wrapMode = WrapMode.Default;
            normalizeTime = 0;
        }

        public AnimFrag(string name, PlayMethod method)
        {
            this.useCustomClipLength = false;
            this.name = name;
            speed = 1;
            this.method = method;
            fadeTime = 0.3f;
            length = 0;
            wrapMode = WrapMode.Default;
            normalizeTime = 0;
        }

        public AnimFrag(string name, PlayMethod method, float fadeTime)
        {
            this.useCustomClipLength = false;
            this.name = name;
            speed = 1;
            this.method = method;
            this.fadeTime = fadeTime;
            length = 0;
            wrapMode = WrapMode.Default;
            normalizeTime = 0;
        }

        public AnimFrag(string name, PlayMethod method, float fadeTime, WrapMode mode)
        {
            this.useCustomClipLength = false;
            this.name = name;
            speed = 1;
            this.method = method;
            this.fadeTime = fadeTime;
            length = 0;
            wrapMode = mode;
            normalizeTime = 0;
        }

        /// <summary>
        /// Only constructor that sets useCustomClipLength, so the wait after this fragment is
        /// length seconds whatever the clip lasts; length 0.5 moves on after half a second even for
        /// a 2 s clip.
        /// </summary>
        public AnimFrag(string name, PlayMethod method, float speed, float fadeTime, float length)
        {
            this.name = name;
            this.speed = speed;
            this.method = method;
            this.fadeTime = fadeTime;
            this.useCustomClipLength = true;
            this.length = length;
            wrapMode = WrapMode.Default;
            normalizeTime = 0;
        }

    }

    /// <summary>
    /// Returns only the group's first fragment, or null for an unknown group.
    /// </summary>
    public AnimFrag FindAnimFrag(TGroupName name)
    {
        if (!animationGroups.ContainsKey(name)) return null;

        List<AnimFrag> frags;
        animationGroups.TryGetValue(name, out frags);
        return frags[0];
    }

    /// <summary>
    /// Appends to the group, creating it on first use; the same fragment added twice plays twice.
    /// </summary>
    public void AddGroup(TGroupName name, AnimFrag frag)
    {
        if (!animationGroups.ContainsKey(name)) animationGroups.Add(name, new List<AnimFrag>());

        List<AnimFrag> lst;
        animationGroups.TryGetValue(name, out lst);
        lst.Add(frag);
    }

    /// <summary>
    /// PlayMode.StopAll halts every other state on that Animation before the clip starts.
    /// </summary>
    protected virtual void PlayAnimation(TGroupName groupName, Animation animation, string name)
    {
        animation.Play(name, PlayMode.StopAll);
    }

    protected virtual void CrossFadeAnimation(TGroupName groupName, Animation animation, string name, float fadeTime)
    {
        animation.CrossFade(name, fadeTime);
    }

    public delegate void OnFinished();


    private jalriNor.Async.CoroutineTask task;

    private void StartTask(TGroupName name, float normalizeTime, float length)
    {
        // The previous sequence is stopped before it finishes, so its completion callback never
        // runs; its playing flag is cleared here, as its end would have cleared it.
        if (task != null)
        {
            task.Stop();
            isPlayings.Clear();
        }
        task = jalriNor.Unity.SingletonScript<Handler>.Instance.StartCoroutineWrapper(PlayGroupC(name, normalizeTime, length));
        // The task takes its first step a frame later; the group counts as playing from now, so a
        // caller that asks each frame (the hands' Walk) does not start it again meanwhile.
        isPlayings[name] = true;
    }

    public void Play(TGroupName name)
    {
        StopCoroutine("PlayGroupC");
        onFinishedMethods.Remove(name);
        StartTask(name, 0, 0);
    }

    /// <summary>
    /// A normalizeTime other than 0 becomes the start position of each Play-method fragment, so 0.5
    /// starts it halfway.
    /// </summary>
    public void Play(TGroupName name, float normalizeTime)
    {
        StopCoroutine("PlayGroupC");
        onFinishedMethods.Remove(name);
        StartTask(name, normalizeTime, 0);
    }

    public void Play(TGroupName name, float normalizeTime, float length, OnFinished onFinished)
    {
        StopCoroutine("PlayGroupC");
        onFinishedMethods.Remove(name);
        onFinishedMethods[name] = onFinished;
        StartTask(name, normalizeTime, length);
    }

    public void PlayStop(TGroupName name)
    {
        StopAllCoroutines();
        StopCurrentAnimation();
        onFinishedMethods.Remove(name);
        StartTask(name, 0, 0);
    }

    public void Play(TGroupName name, OnFinished callBack)
    {
        StopCoroutine("PlayGroupC");
        StopCurrentAnimation();
        onFinishedMethods[name] = callBack;
        StartTask(name, 0, 0);
    }

    /// <summary>
    /// Stopping every Animation ends the clips, and clearing isPlayings makes IsPlaying false for
    /// all groups until the next play.
    /// </summary>
    protected void StopCurrentAnimation()
    {
        StopAllCoroutines();
        if (allAnimations == null) allAnimations = gameObject.GetComponentsInChildren<Animation>();
        for (int i = 0; i < allAnimations.Length; i++)
            allAnimations[i].Stop();
        isPlayings.Clear();
    }

    protected virtual void BeforePlay(TGroupName name)
    {
    }

    /// <summary>
    /// Runs as a coroutine: each step starts one fragment and then yields its wait. An unknown
    /// group throws KeyNotFoundException on the first step, after lastPlayName and BeforePlay are
    /// already done.
    /// </summary>
    protected virtual IEnumerator PlayGroupC(TGroupName name, float normalizeTime, float length)
    {
        lastPlayName = name;
        BeforePlay(name);
        List<AnimFrag> animFrags;

        if (!animationGroups.TryGetValue(name, out animFrags))
            throw new KeyNotFoundException();

        isPlayings[name] = true;
        int idx = 0;
        while (idx < animFrags.Count)
        {
            AnimFrag frag = animFrags[idx];
            if (frag.onStart != null) frag.onStart.Execute();
            if (allAnimations == null) allAnimations = gameObject.GetComponentsInChildren<Animation>();
            float duration = 0;
            // Every Animation holding a clip of that name plays it together, and duration ends up
            // taken from the last one that has it.
            for (int i = 0; i < allAnimations.Length; i++)
            {
                Animation animation = allAnimations[i];
                if (animation == null) continue;
                AnimationClip clip = animation.GetClip(frag.name);
                if (clip == null) continue;
                animation[frag.name].speed = frag.Speed;
                if (frag.wrapMode != WrapMode.Default)
                {
                    clip.wrapMode = frag.wrapMode;
                    animation[frag.name].wrapMode = frag.wrapMode;
                }
                // Overrides the speed set above. Example: a 2 s clip at normalizedTime 0 with
                // length 4 gets speed 2 * 1 / 4 = 0.5, so it lasts 4 s; at normalizedTime 0.5 it
                // gets 0.25, so its remaining 1 s also lasts 4 s.
                if (length != 0) // 所有动画片段加起来一起播为length长度的时间
                {
                    animation[frag.name].speed = clip.length * (1 - animation[frag.name].normalizedTime) / length;
                }

                if (frag.method == PlayMethod.Play)
                {
                    if (normalizeTime != 0)//根据外部需求确定播放百分比
                    {
                        animation[frag.name].normalizedTime = normalizeTime;
                    }
                    PlayAnimation(name, animation, frag.name);
                    // A 3 s clip at speed 1.5 gives a duration of 2.
                    duration = clip.length / animation[frag.name].speed;
                }
                else
                {
                    CrossFadeAnimation(name, animation, frag.name, frag.fadeTime);
                    duration = clip.length / animation[frag.name].speed;
                }
            }

            // If no Animation has the clip, duration stays 0 and the next fragment follows after a
            // zero wait.
            yield return new WaitForSeconds(frag.useCustomClipLength ? frag.length : duration);

            idx++;
        }

        OnFinished callBack;
        // The callback runs while the group still counts as playing; the flag drops only
        // afterwards.
        if (onFinishedMethods.TryGetValue(name, out callBack) && callBack != null)
        {
            callBack();
        }
        isPlayings[name] = false;
    }

    /// <summary>
    /// Sums the waits without playing anything: the fixed length if set, else the raw clip length,
    /// ignoring speed, from the last Animation that has it. Clips of 1 s and 2 s plus a fixed 0.5 s
    /// fragment give 3.5.
    /// </summary>
    public float GetTotalGroupTime(TGroupName name)
    {
        List<AnimFrag> animFrags;

        if (!animationGroups.TryGetValue(name, out animFrags))
            throw new KeyNotFoundException();

        float r = 0f;
        foreach (AnimFrag frag in animFrags)
        {
            Animation[] animations = this.gameObject.GetComponentsInChildren<Animation>();
            float duration = 0;
            foreach (Animation animation in animations)
            {
                if (animation == null) { continue; }
                AnimationClip clip = animation.GetClip(frag.name);
                if (clip == null) { continue; }
                duration = clip.length;

            }

            r += frag.useCustomClipLength ? frag.length : duration;
        }

        return r;

    }

    public bool IsPlaying(TGroupName name)
    {
        if (!isPlayings.ContainsKey(name)) return false;
        return isPlayings[name];
    }

    private float getLength(string name)
    {
        AnimationClip clip = animation.GetClip(name);
        return clip.length;
    }

    /// <summary>
    /// Searches the object and its children afresh on each call.
    /// </summary>
    public void ChangeAllWrapMode(WrapMode mode)
    {
        Animation[] all = GetComponentsInChildren<Animation>();
        foreach (Animation a in all)
        {
            a.wrapMode = mode;
        }
    }


    private void FixedUpdate()
    {

    }
}
