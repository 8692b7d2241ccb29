/*
 * Prepares the gameplay scene. PreLoad clears the object pool, resource helper and sound manager
 * at once, then queues steps in this order: touching config, controller and effect singletons, the
 * three LevelLoader loads, fetching shot sounds, pre-obtaining pooled shell, bullet hole and blood
 * effects, calling Init, and eight 0.1-second waits. OnFinished closes the UI, clears the restart
 * lock and calls Play before the base finish. Play switches to the playing UI, starts the level
 * and updates the stored star value for that level.
 */
using brinenor.scene;
using brinenor.ui;
using System.Collections;
using UnityEngine;

namespace Game
{
	public class PlayLoadingHelper : BaseLoadingHelper<PlayLoadingHelper>
	{
		public PlayLoadingHelper()
		{
		}

		public override IEnumerator PreLoad() {
			// These clears run now, before any queued step, so the Obtain calls queued below fill
			// an emptied pool.
			SdGameObjectPool.Instance.Clear();
			ResourceHelper.Instance.ClearOnLoad();
			SoundManager.Instance.Clear();

			AddProcess(new EventDelegate.Callback(() => {
				DebugConfig p = PrefabSingleton<DebugConfig>.Instance;
			}));
			AddProcess(new EventDelegate.Callback(() => {
				GlobalConfig p = PrefabSingleton<GlobalConfig>.Instance;
			}));
			AddProcess(new EventDelegate.Callback(() => {
				PMConfigReader p = PMConfigReader.Instance;
			}));
			AddProcess(new EventDelegate.Callback(() => {
				BFController p = BFController.Instance;
			}));
			AddProcess(new EventDelegate.Callback(() => {
				GunFireEffectManager gf = GunFireEffectManager.Instance;
				BallisticController bc = BallisticController.Instance;
				GunCameraSwich gcs = GunCameraSwich.Instance;
			}));
			// Level info, scene map and light map are queued in that order.
			AddProcess(LevelLoader.Instance.LoadLevelInfo());
			AddProcess(LevelLoader.Instance.LoadSceneMap());
			AddProcess(LevelLoader.Instance.LoadLightMap());

			// Shell sound, shells and bullet holes are only prepared when IsGoodPhone is true; the
			// four shot sounds and four blood effects are always prepared.
			if(DoodlePlatform.IsGoodPhone()) {
				AddProcess(new EventDelegate.Callback(() => {
					SoundManager.Instance.GetAudio(SoundURI.fx_bullet_shell);
				}));
			}
			AddProcess(new EventDelegate.Callback(() => {
				SoundManager.Instance.GetAudio(SoundURI.fx_fnscar_shoot);
			}));
			AddProcess(new EventDelegate.Callback(() => {
				SoundManager.Instance.GetAudio(SoundURI.fx_ak47_shoot);
			}));
			AddProcess(new EventDelegate.Callback(() => {
				SoundManager.Instance.GetAudio(SoundURI.fx_m4a1_shoot);
			}));
			AddProcess(new EventDelegate.Callback(() => {
				SoundManager.Instance.GetAudio(SoundURI.fx_p1911_shoot);
			}));

			if(DoodlePlatform.IsGoodPhone()) {
				for(int i = 0; i < 3; i++) {
					AddProcess(new EventDelegate.Callback(() => {
						// Placing the object at (-1000, -1000, -1000) keeps the warm-up instance
						// away from the play area.
						SdGameObjectPool.Instance.Obtain("Prefabs/Shell", new Vector3(-1000, -1000, -1000), Quaternion.identity, 0.5f);
					}));
				}
			}
			if(DoodlePlatform.IsGoodPhone()) {
				for(int i = 0; i < 3; i++) {
					AddProcess(new EventDelegate.Callback(() => {
						// This Obtain overload takes no position, so the position is set on the
						// returned object afterward.
						var go = SdGameObjectPool.Instance.Obtain("Texiao/BulletHoleEffect_01", 0.5f);
						go.transform.position = new Vector3(-1000, -1000, -1000);
					}));
				}
			}
			for(int i = 0; i < 4; i++) {
				AddProcess(new EventDelegate.Callback(() => {
					SdGameObjectPool.Instance.Obtain("Texiao/FX_Bloodshot_04", 0.5f);
				}));
			}

			// Init is queued after the level and pooled objects so the components it notifies run
			// LoadFinished once those steps are done.
			AddProcess(new EventDelegate.Callback(() => {
				Init();
			}));

			for(int i = 0; i < 8; i++) {
				AddProcess(Wait(0.1f));
			}
			return base.PreLoad();
		}

		private IEnumerator Wait(float value) {
			yield return new WaitForSeconds(value);
		}

		public override void OnFinished()
		{
			SDUIManager.Instance.CloseAll();
			UIWinLoseState.lockRestart2Easymode2Continue = false;
			// Play runs before base.OnFinished, so the playing UI and level start are set up
			// first.
			Play();
			base.OnFinished();
		}

		public void Init()
		{
			PlayerMotor.Instance.LoadFinished();
			GunFireEffectManager.Instance.LoadFinished();
			BallisticController.Instance.LoadFinished();
			AimCrossEffect.Instance.LoadFinished();
			HandAnimationController.Instance.LoadFinished();
		}

		public void Play()
		{
			PlayingUIManager.Instance.Next(PlayingUIManager.UI_PLAYING);
			LevelLoader.Instance.StartPlay();
			// Order is turned into an index by subtracting one, so a level with Order 3 reads
			// entry 2.
			int num = BFController.Instance.model.GetStarOfLevel(LevelLoader.Instance.LevelBean.Order - 1);
			// A value of -2 marks a level never played before, and it triggers both first-play log
			// calls.
			if (num == -2)
			{
				jalriNor.Cs.Singleton<FlurryLogger>.Instance.Level_Play_First(LevelLoader.Instance.LevelBean.Order.ToString());
				jalriNor.Cs.Singleton<FlurryLogger>.Instance.Level_Play_First_istar(LevelLoader.Instance.LevelBean.Order.ToString());
				// Setting -1 makes the first-play log fire only once per level. Other values are
				// raised to 0 on the next play; stars earned are kept, as SetStarOfLevel only raises.
				BFController.Instance.model.SetStarOfLevel(LevelLoader.Instance.LevelBean.Order - 1, -1);
			}
			else
			{
				BFController.Instance.model.SetStarOfLevel(LevelLoader.Instance.LevelBean.Order - 1, 0);
			}
		}
	}
}
