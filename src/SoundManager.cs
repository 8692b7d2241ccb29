/*
 * A scene-wide singleton that owns a fixed set of inspector-assigned AudioSources and plays named
 * clips that it loads from Resources and caches. Named Play requests wait in three parallel lists
 * and are played in the next Update, either through the shared oneShot source or through temporary
 * positioned objects. The music and effect toggles mute by setting volume to 0 or 1, so sources
 * keep playing silently. AudioSources registered from outside follow the effect toggle as well.
 */
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

public class SoundManager : SingletonMonoBehaviour<SoundManager> {
    // 背景音乐
    [SerializeField] private AudioSource bg = null;

    // 扫描敌人
    [SerializeField] private AudioSource fx_scan_enemy = null;

    // 普通音效
    [SerializeField] private AudioSource oneShot = null;

    // 危险
    [SerializeField] private AudioSource playDanger = null;

    // 行走
    [SerializeField] private AudioSource runStep = null;

    // 播放
    [SerializeField] private AudioSource loopPlayer = null;

    // 低血量报警
    [SerializeField] private AudioSource lowHPWarn = null;

    /// <summary>
    /// Caches clips by name. A failed load is stored as null, and GetAudio then tries the load
    /// again on each later call.
    /// </summary>
    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// This list and the two below share their index: entry i of each describes one queued request.
    /// </summary>
    private List<string> waitToPlay = new List<string>();
    private List<Vector3> audioPosition = new List<Vector3>();
    private List<float> audioSpeed = new List<float>();
    /// <summary>
    /// Sources registered through AddSfxAudio, whose volume follows the effect toggle.
    /// </summary>
    private List<AudioSource> sfxAudioList = new List<AudioSource>();
    private bool bgmToggle = true;
    private bool sfxToggle = true;
    Vector3 oneShotOriginPos;

    // Use this for initialization
    public void Awake() {
        //一定要设置_instance
        SingletonMonoBehaviour<SoundManager>._instance = this;

        // oneShot must be assigned in the inspector, because Awake reads its transform.
        oneShotOriginPos = oneShot.transform.position;
    }

    void Start() {
        //置游戏音乐播放的位置=玩家位置
        if (PlayerMovementEffect.Instance != null) {
            // Done only once, at Start; the manager does not follow the player after that.
            transform.position = PlayerMovementEffect.Instance.transform.position;
        }

        //音效设置用户开关
        BFSetting setting = BFController.Instance.model.Setting;
        this.SettingBgm(setting.ToggleMusic);
        this.SettingSfx(setting.ToggleSfx);
    }

    // Update is called once per frame
    void Update() {
        if (sfxToggle) {
            //每个步伐的声音是随机是
            if (runStep != null) {
                // When the current step clip has no clip or has reached its end, a new random one
                // is chosen, so playback alternates between the two step clips.
                if (runStep.clip == null || runStep.time >= runStep.clip.length) {
                    runStep.clip = GetRunStep();
                }
            }

            //播放声音
            for (int i = 0 ; i < waitToPlay.Count ; i++) {
                string name = waitToPlay[i];
                Vector3 pos = audioPosition[i];
                float setSpeed = audioSpeed[i];
                AudioClip clip = GetAudio(name);
                if (clip != null) {
                    // Vector3.zero means no position. For example, Play("x", 1.5f) queues zero and
                    // 1.5, so the clip plays at oneShot's position with pitch 1.5. A real world
                    // position at the origin is handled the same way.
                    if (pos == Vector3.zero && setSpeed == 1) {
                        oneShot.PlayOneShot(clip);
                    }
                    else if (pos == Vector3.zero) {
                        SoundManager.PlayClipAtPoint(clip, oneShot.transform.position, setSpeed);
                    }
                    else {
                        SoundManager.PlayClipAtPoint(clip, pos, setSpeed);
                    }
                }
            }
        }

        // The queue is cleared even when effects are off, so requests made while muted are dropped
        // and not deferred.
        waitToPlay.Clear();
        audioPosition.Clear();
        audioSpeed.Clear();
    }

    /// <summary>
    /// Spawns a throwaway source for one clip. For example, a 2-second clip at pitch 0.5 keeps its
    /// object alive for 4 seconds.
    /// </summary>
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float pitch) {
        GameObject gameObject = new GameObject("One shot audio");
        gameObject.transform.position = position;
        AudioSource audioSource = (AudioSource) gameObject.AddComponent(typeof(AudioSource));
        audioSource.clip = clip;
        audioSource.pitch = pitch;
        // With linear rolloff, the volume falls to zero at the source's max distance.
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.Play();
        // The temporary object removes itself after one clip length at that pitch.
        Destroy(gameObject, clip.length / pitch);
    }

    public AudioClip GetAudio(string name) {
        AudioClip src = null;
        audioClips.TryGetValue(name, out src);
        if (src == null) {
            src = Resources.Load("Sound/" + name, typeof(AudioClip)) as AudioClip;
            // When the key already holds null, the newly loaded clip is returned but the
            // dictionary entry is not updated.
            if (!audioClips.ContainsKey(name)) {
                audioClips.Add(name, src);
            }
        }
        return src;
    }

    /// <summary>
    /// After this, every name is loaded from Resources again on its next use.
    /// </summary>
    public void Clear() {
        if (audioClips != null) {
            audioClips.Clear();
        }
    }

    void DoPlay(string name, Vector3 pos, float speed) {
        // Only the first request for a name is kept in a frame. Two Play("hit", obj) calls from
        // different objects in the same frame play once, at the first position.
        if (!waitToPlay.Contains(name)) {
            waitToPlay.Add(name);
            audioPosition.Add(pos);
            audioSpeed.Add(speed);
        }
    }

    /// <summary>
    /// 以UI方式播放音乐
    /// </summary>
    /// <param name="name"></param>
    public void Play(string name) {
        DoPlay(name, Vector3.zero, 1);
    }
    public void Play(string name, float speed) {
        DoPlay(name, Vector3.zero, speed);
    }

    /// <summary>
    /// 循环播放
    /// </summary>
    /// <param name="name"></param>
    public void PlayLoop(string name) {
        if (loopPlayer == null) {
            return;
        }

        // Replaces and restarts the loop clip. When effects are off, it plays at volume 0.
        loopPlayer.clip = GetAudio(name);
        loopPlayer.loop = true;
        loopPlayer.Play();
    }

    /// <summary>
    /// 停止循环
    /// </summary>
    public void StopLoop() {
        if (loopPlayer == null) {
            return;
        }

        loopPlayer.Stop();
    }

    /// <summary>
    /// 以3D方式播放音乐
    /// </summary>
    public void Play(string name, GameObject obj) {
        // The object's position is read when the request is made, so the sound does not follow the
        // object afterwards.
        DoPlay(name, obj.transform.position, 1);
    }
    public void Play(string name, GameObject obj, float speed) {
        DoPlay(name, obj.transform.position, speed);
    }


    public void PlayOneShot(string name) {
        // Skips the queue and the per-frame deduplication and plays at once. Unlike the clip
        // overload, it does not check for a null clip.
        oneShot.PlayOneShot(GetAudio(name));
    }

    public void PlayOneShot(AudioClip clip) {
        if (clip != null) {
            oneShot.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void TurnBgMusic(bool flag) {
        if (flag) {
            bg.loop = true;
            // A track that is already playing is not restarted.
            if (!bg.isPlaying) {
                bg.Play();
            }
        }
        else {
            bg.Stop();
        }
    }

    public void SetBgMusicClip(string soundURI) {
        bg.clip = GetAudio(soundURI);
        // Always restarts from the beginning, even when the clip is the same.
        bg.Play();
    }

    /// <summary>
    /// 是否播放扫描
    /// </summary>
    public void TurnScanEnemey(bool flag) {
        if (flag) {
            if (!fx_scan_enemy.isPlaying) {
                fx_scan_enemy.Play();
            }
        }
        else {
            fx_scan_enemy.Stop();
        }
    }

    /// <summary>
    /// 是否播放危险
    /// </summary>	
    public void TurnPlayerDanger(bool flag) {
        if (flag) {
            if (!playDanger.isPlaying) {
                playDanger.Play();
            }
        }
        else {
            playDanger.Stop();
        }
    }

    /// <summary>
    /// 播放行走
    /// </summary>
    public void TurnRunStep(bool flag) {
        if (flag) {
            if (!runStep.isPlaying) {
                runStep.Play();
            }
        }
        else {
            runStep.Stop();
        }
    }

    /// <summary>
    /// 播放行走，随机播放行走音乐片段
    /// </summary>
    /// <returns>The run step.</returns>
    AudioClip GetRunStep() {
        // Random.Range with integer bounds excludes the maximum, so 0 and 1 are equally likely.
        return GetAudio(UnityEngine.Random.Range(0, 2) == 0 ? (SoundURI.fx_run_steps) : (SoundURI.fx_run_steps2));
    }

    /// <summary>
    /// 播放行走,可以设置速度
    /// </summary>
    public void TurnRunStep(bool flag, float pitch) {
        // The pitch is set even when stopping, so it carries over to the next play.
        runStep.pitch = pitch;
        if (flag) {
            if (!runStep.isPlaying) {
                runStep.Play();
            }
        }
        else {
            runStep.Stop();
        }
    }

    /// <summary>
    /// 低血声音
    /// </summary>
    /// <param name="flag"></param>
    public void TurnLowHP(bool flag) {
        // Unlike the other effect methods, this one allows lowHPWarn to be unassigned.
        if (lowHPWarn == null) {
            return;
        }

        if (flag) {
            if (!lowHPWarn.isPlaying) {
                lowHPWarn.Play();
            }
        }
        else {
            lowHPWarn.Stop();
        }
    }

    public void AddSfxAudio(AudioSource audio) {
        if (audio != null) {
            if (sfxAudioList.Contains(audio) == false) {
                // A newly registered source takes the current toggle volume at once. A source that
                // is already registered is ignored.
                audio.volume = sfxToggle ? 1 : 0;
                sfxAudioList.Add(audio);
            }
        }
    }

    /// <summary>
    /// 设置背景音乐
    /// </summary>
    public void SettingBgm(bool flag) {
        if (bg != null) {
            // The toggle is stored even when bg is unassigned.
            bg.volume = flag ? 1 : 0;
        }
        bgmToggle = flag;
    }

    /// <summary>
    /// 设置音效
    /// </summary>
    public void SettingSfx(bool flag) {
        sfxToggle = flag;
        float volume = flag ? 1 : 0;

        if (fx_scan_enemy != null) {
            fx_scan_enemy.volume = volume;
        }

        if (oneShot != null) {
            oneShot.volume = volume;
        }

        if (playDanger != null) {
            playDanger.volume = volume;
        }

        if (runStep != null) {
            runStep.volume = volume;
        }

        if (loopPlayer != null) {
            loopPlayer.volume = volume;
        }

        if (lowHPWarn != null) {
            lowHPWarn.volume = volume;
        }

        for (int i = 0 ; i < sfxAudioList.Count ; ++i) {
            // Entries that have become null are skipped but stay in the list.
            if (sfxAudioList[i] != null) {
                sfxAudioList[i].volume = volume;
            }
        }
    }

    void OnDestroy() {
        sfxAudioList.Clear();
    }

    public void StartEnviromentMusic() {
    }
}
