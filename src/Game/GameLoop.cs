/*
 * Drives the in-level flow. GameLaunch waits one frame and then enters the Main scene, while
 * GameLoop switches PlayingUIManager screens for win, lose and pause. Pause and Resume pair up
 * through Time.timeScale. Retry and TestRetry both reload through the Loading scene, and Retry
 * first charges discounted energy unless a free case applies.
 */
using UnityEngine;
using System.Collections;
using Manager;
using Assets.Scripts.LevelEditor;

using jalriNor.Unity;
using brinenor.scene;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;

namespace Game
{
    public class GameLaunch : MonoBehaviour
    {
        IEnumerator Start()
        {
            yield return null;
            OnUpdateComplete();
        }

        void OnUpdateComplete()
        {
            SingletonScript<SceneSwitcher>.Instance.EnterScene("Main");
        }
    }
    public class GameLoop : SingletonScript<GameLoop>
    {
        public void Win()
        {
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_WIN_LOSE, true);
        }

        public void Lose()
        {
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_PLAYING);
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_WIN_LOSE, false);
            UIManager.SetTouchable(true);
        }

        public void Resume()
        {
            Time.timeScale = 1;
            SingletonScript<PlayingUIManager>.Instance.Last();
        }

        public void Pause()
        {
            // A zero time scale freezes time-driven gameplay, and the fire button is released so
            // it does not stay held while paused.
            Time.timeScale = 0;
            if (FireButtonListener.Instance != null)
            {
                FireButtonListener.Instance.StopPress();
            }

            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_PAUSE);
        }

        public void Retry()
        {
            var bean = SingletonScript<LevelLoader>.Instance.LevelBean;
            // The cast truncates: an EnergyCost of 10 with a discount of 0.25 charges 2, not 2.5.
            int newEnergy = (int)(bean.EnergyCost * PMConfigReader.Instance.exGlobal.FailedReplayEnergyDiscount);
            // && binds tighter than ||, so retry proceeds for the daily event level, or when Order
            // is 4 or less and GetStarOfLevel(Order - 1) is zero or less, or else only if
            // ChangeEnergy returns true; short-circuiting means energy is deducted only when
            // neither free case applies.
            if (bean.LevelID == Level.DailyEventLevelID || (bean.Order <= 4 && SingletonScript<BFController>.Instance.model.GetStarOfLevel(bean.Order - 1) <= 0 || SingletonScript<BFController>.Instance.ChangeEnergy(-newEnergy, false)))
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_btn_play);
                SingletonMonoBehaviour<TransitionManager>.Instance.Transition(()=>
                {
                    SingletonScript<SceneSwitcher>.Instance.EnterScene("Loading");
                }, true);
            }
        }

        public void Exit()
        {
            // Exiting is ignored while the bullet camera is in flight.
            if (BulletWithCam.instance == null || !BulletWithCam.instance.isFlying)
            {
                SingletonMonoBehaviour<TransitionManager>.Instance.Transition(() =>
                {
                    MySceneParm param;
                    if (SingletonScript<LevelLoader>.Instance.GetCurrentLevelInfo().type == LevelType.TrainHP)
                    {
                        param = new MySceneParm("train_hp");
                    }
                    else
                    {
                        param = new MySceneParm("back");
                        param.levelId = SingletonScript<LevelLoader>.Instance.LevelBean.LevelID;
                        param.isFirstWin = UIWinLoseState.isFirstWin;
                    } 
                    
                    // The parameter is registered for Main before entering it, so Main receives
                    // either train_hp or back with the level id and first-win flag.
                    SceneManager.Instance.SetSceneParam("Main", param);
                    SingletonScript<SceneSwitcher>.Instance.EnterScene("Main");
                }, false);
            }
        }

        public void TestRetry()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_btn_play);
            SingletonMonoBehaviour<TransitionManager>.Instance.Transition(() =>
            {
                SingletonScript<SceneSwitcher>.Instance.EnterScene("Loading");
            }, true);
        }
    }
}
