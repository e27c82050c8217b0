/*
 * Acts as the hub the controller drives through its states. The On* methods mostly forward a state
 * event to the character, mission, generator, control and counter objects and show the matching
 * screen. Each non-empty Update* method forwards the per-frame update to character, generator,
 * control and counter in that order. It also turns the store selections into the index fields.
 * GetSkinIndex, GetCurrentSkin, GetScheme and GetColor read these fields, so UpdateIndexes must
 * run before they reflect a new selection.
 */
using UnityEngine;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Application.Popups;
using DG.Tweening;

namespace QuaroRio.Application
{
    public class Environment : Entity
    {
        [Header("Environment references")]
        public Node background;
        public Node foreground;
        public Node control;
        /// <summary>
        /// OnGame and OnFinish move this node back to the origin. Broken arch pieces add its
        /// rotation.
        /// </summary>
        public Node parent;

        [Header("Environment audio references")]
        public Audio audio;
        /// <summary>
        /// Holds the menu audio source.
        /// </summary>
        [System.Serializable]
        public struct Audio
        {
            public AudioSource menu;
        }

        [Header("Environment settings")]
        public SkinScheme[] skinSchemes;
        public Index index;
        /// <summary>
        /// The colours used for one plate step of a skin. GetScheme picks one by plate index.
        /// </summary>
        [System.Serializable]
        public struct Scheme
        {
            public Color ball;
            public Color ballEmission;
            public Color collision;
            public Color effect;
        }
        [System.Serializable]
        public struct SkinScheme
        {
            public MeshFilter meshFilter;
            public Scheme[] schemeColors;
        }
        /// <summary>
        /// This struct has no System.Serializable attribute, so Unity does not serialize it. Its
        /// values come from UpdateIndexes at runtime.
        /// </summary>
        public struct Index
        {
            public int selectBall;
            public int selectSkin;
            public int ball;
            public int skin;
            public int selectSong;
            public int song;
        }

        protected override void OnStart()
        {

        }

        /// <summary>
        /// Entering the menu runs OnGame. With previousState MENU, the switch there does no setup,
        /// but the generator call, the parent reset and the game screen still happen.
        /// </summary>
        public virtual void OnMenu()
        {
            OnGame();
        }

        public virtual void OnPrepare()
        {
            UpdateIndexes();
        }

        public virtual void OnGame()
        {
            // The generator's OnLose runs first and the parent is moved to the origin, on every
            // call whether or not the game is paused.
            controller.generator.OnLose();
            parent.SetPosition(0, 0, 0);

            if (!controller.IsPause())
            {
                controller.environment.background.Sequence(
                    controller.environment.background.Fade(0.5, 0)
                );

                // Branches on controller.previousState: MENU does no setup, REVIVE keeps the
                // existing tower and resumes the character, and every other state resets and
                // rebuilds the run.
                switch (controller.previousState)
                {
                    // The indexes are refreshed after the controller reset and before any
                    // component's OnGame. That way GetSkinIndex and GetScheme already show the
                    // current store selection when those components run.
                    default:
                        Reset();
                        UpdateIndexes();
                        controller.control.OnGame();
                        controller.counter.OnGame();
                        controller.generator.OnGame();
                        controller.cameras.parent.SetPositionY(0);
                        controller.character.OnGame();
                        break;
                    case Controller.State.MENU:

                        break;
                    case Controller.State.REVIVE:
                        controller.character.OnGame();
                        controller.character.OnContinual();
                        controller.generator.components.plate.active = true;
                        break;
                }

                // The ad hook runs only once the game screen has finished showing.
                controller.screens.game.Show(() => 
                {
                    QuaroRio.Platform.Ad.OnGame(null, null);
                });
            }
        }

        public virtual void OnFinish()
        {
            parent.SetPosition(0, 0, 0);
            controller.cameras.main.StopTweens();
           
            controller.control.OnFinish();
            controller.counter.OnFinish();

            // After the store, the run restarts straight into GAME. After a game or a revive, the
            // ad layer gets two callbacks. The first resumes the game, closes the process popup,
            // resets and returns to MENU. The second shows the popup when its flag is true and
            // closes it otherwise.
            switch (controller.previousState)
            {
                default:
                    controller.screens.finish.Show(null);
                    break;
                case Controller.State.STORE:
                    controller.environment.Reset();
                    controller.generator.Reset();
                    // The state is set to NONE before ChangeState, so the change is requested from
                    // NONE rather than from the current state.
                    controller.state = Controller.State.NONE;
                    controller.ChangeState(Controller.State.GAME, 0);

                    break;
                case Controller.State.GAME:
                case Controller.State.REVIVE:
                    QuaroRio.Platform.Ad.OnFinish((bool state) => 
                    {
                        controller.Resume();
                        controller.popups.process.Destroy();
                        controller.environment.Reset();
                        controller.generator.Reset();
                        controller.state = Controller.State.NONE;
                        controller.ChangeState(Controller.State.MENU, 0);
                    }, (bool state) => 
                    {
                        if (state)
                        {
                            controller.popups.process.Show();
                        }
                        else
                        {
                            controller.popups.process.Destroy();
                        }
                    });
                    break;
            }
        }

        public virtual void OnRestart()
        {
            // The reset happens at once, but the new GAME state is requested only after the game
            // screen has hidden.
            controller.environment.Reset();
            controller.generator.Reset();

            controller.screens.game.Hide(() => 
            {
                controller.state = Controller.State.NONE;
                controller.ChangeState(Controller.State.GAME, 0);
            });
        }

        public virtual void OnRevive()
        {
            // The screen's completion callback is empty, so the components are notified right away
            // rather than after the screen has shown. OnStore, OnMore, OnWheel and OnCapture
            // follow the same pattern.
            controller.screens.revive.Show(() =>
            {

            });

            controller.character.OnRevive();
            controller.controllers.mission.OnRevive();
            controller.generator.OnRevive();
            controller.control.OnRevive();
            controller.counter.OnRevive();
        }

        public virtual void OnStore()
        {
            controller.screens.store.Show(() =>
            {

            });

            controller.character.OnStore();
            controller.controllers.mission.OnStore();
            controller.controllers.songs.OnStore();
            controller.generator.OnStore();
            controller.control.OnStore();
            controller.counter.OnStore();
        }

        public virtual void OnSong()
        {

        }

        /// <summary>
        /// There is no screen here. The rent event only reaches the components.
        /// </summary>
        public virtual void OnRent()
        {
            controller.character.OnRent();
            controller.controllers.mission.OnRent();
            controller.generator.OnRent();
            controller.control.OnRent();
            controller.counter.OnRent();
        }

        public virtual void OnMore()
        {
            controller.screens.more.Show(() =>
            {

            });

            controller.character.OnMore();
            controller.controllers.mission.OnMore();
            controller.generator.OnMore();
            controller.control.OnMore();
            controller.counter.OnMore();
        }

        public virtual void OnWheel()
        {
            controller.screens.wheel.Show(() =>
            {

            });

            controller.character.OnWheel();
            controller.controllers.mission.OnWheel();
            controller.generator.OnWheel();
            controller.control.OnWheel();
            controller.counter.OnWheel();
        }

        public virtual void OnCapture()
        {
            controller.screens.capture.Show(() =>
            {

            });

            controller.character.OnCapture();
            controller.controllers.mission.OnCapture();
            controller.generator.OnCapture();
            controller.control.OnCapture();
            controller.counter.OnCapture();
        }

        public virtual void OnPromotion()
        {
            // The components hear of the promotion only after the process popup calls back and the
            // promotion screen has shown. The popup's boolean is not checked.
            controller.popups.process.Show(Process.Type.PROMOTION, (bool state) => 
            {
                controller.screens.promotion.Show(() =>
                {
                    controller.character.OnPromotion();
                    controller.controllers.mission.OnPromotion();
                    controller.generator.OnPromotion();
                    controller.control.OnPromotion();
                    controller.counter.OnPromotion();
                });
            }, string.Empty);
        }

        /// <summary>
        /// Pauses the camera, character, elements and songs, and runs one control UpdateGame step.
        /// The game screen's pause handling gets false only in the GAME state.
        /// </summary>
        public virtual void OnPause(bool showPause = true)
        {
            controller.cameras.main.Pause();
            controller.character.Pause();
            controller.elements.Pause();
            controller.control.UpdateGame();
            controller.controllers.songs.Pause();
            switch (controller.state)
            {
                case Controller.State.GAME:
                    controller.screens.game.OnPause(false);
                    break;
            }
        }

        /// <summary>
        /// Mirrors OnPause, except that control is not touched.
        /// </summary>
        public virtual void OnResume()
        {
            controller.cameras.main.Resume();
            controller.character.Resume();
            controller.elements.Resume();
            controller.controllers.songs.Resume();
            switch (controller.state)
            {
                case Controller.State.GAME:
                    controller.screens.game.OnResume();
                    break;
            }
        }

        public virtual void OnLose()
        {
            controller.cameras.main.StopTweens();
            // The shake is stored as a sequence named shake after any camera tweens are stopped.
            controller.cameras.main.Sequence(
                controller.cameras.main.Shake(0.5, 1.5, 10, 60f, true),
                controller.cameras.main.Delay(0.5),
                controller.cameras.main.Name("shake")
            );

            // The colour is read before the flash, so the tween returns to the background's
            // previous colour after the 0.15 delay.
            Color color = background.GetColor();
            background.Create();
            background.SetColor(1, 1, 1, 0.8);
            background.Sequence(
                background.Delay(0.15),
                background.Color(0.5, color.r, color.g, color.b, color.a)
            );

            controller.character.OnLose();
            controller.controllers.songs.OnLose();
            controller.counter.OnLose();
            controller.control.OnLose();
            controller.screens.game.OnLose();
            controller.generator.OnLose();

            // After 1.5 seconds the game screen hides. With no internet the run goes to FINISH and
            // the counter's nextLevel is cleared. Otherwise it goes to REVIVE.
            Sequence(
                Delay(1.5),
                Finish(() =>
                {
                    controller.screens.game.Hide(()=> 
                    {
                        switch (QuaroRio.Platform.Internet.Status())
                        {
                            case Platform.Internet.Type.NONE:
                                controller.counter.nextLevel = false;
                                controller.ChangeState(Controller.State.FINISH, 0);
                                break;
                            default:
                                controller.ChangeState(Controller.State.REVIVE, 0);
                                break;
                        }
                    });
                })
            );
        }

        public virtual void OnBest()
        {
            controller.controllers.notifications.Show(ControllerNotifications.Type.SCORE);
        }

        public virtual void OnMissionComplete()
        {
            controller.controllers.notifications.Show(ControllerNotifications.Type.MISSION);
        }

        public virtual void OnEndLess()
        {

        }

        /// <summary>
        /// The modulo keeps the position inside skinPool for any non-negative index. For example,
        /// index 5 with 4 pools gives 1.
        /// </summary>
        public Elements.SkinPool GetCurrentSkin()
        {
            return controller.elements.skinPool[GetSkinIndex() % controller.elements.skinPool.Length];
        }

        public int GetSkinIndex()
        {
            // The skin index is offset by 2002 before Math.Range applies bounds 0 and the last
            // pool position. For example, index.skin 2003 gives 1 before the bounds.
            return Math.Range(index.skin - 2002, 0, controller.elements.skinPool.Length - 1);
        }

        public int GetCurrentPlateIndex()
        {
            // The plate index cycles through the skin's plate count. For example, plateIndex 7
            // with 3 plates gives 1.
            return controller.counter.values.plateIndex % GetCurrentSkin().plates;
        }

        public string GetSkinName()
        {
            // Only skin positions 0 to 3 have names. Any other position gives an empty string.
            switch(GetSkinIndex())
            {
                case 0:
                    return "Fruit";
                case 1:
                    return "Cake";
                case 2:
                    return "Vegetable";
                case 3:
                    return "Christmas";
                default:
                    return string.Empty;
            }
        }

        public virtual void Reset()
        {
            controller.Reset();
        }

        public virtual void RandomColor()
        {

        }

        /// <summary>
        /// The given index goes through Math.Range, with 0 and the last scheme position, before it
        /// indexes skinSchemes.
        /// </summary>
        public SkinScheme GetSkinScheme(int skinIndex)
        {
            return skinSchemes[Math.Range(0, skinIndex, skinSchemes.Length - 1)];
        }

        public virtual Scheme GetScheme()
        {
            // skinSchemes needs an entry at every index GetSkinIndex returns, and schemeColors
            // must be non-empty, because the modulo throws on zero. For example, 3 colours and
            // plateIndex 4 give schemeColors[1].
            int plateIndex = controller.counter.values.plateIndex;
            int skinIndex = GetSkinIndex();
            var skin = controller.elements.skinPool[skinIndex];
            var skinScheme = skinSchemes[skinIndex];
            plateIndex %= skinScheme.schemeColors.Length;

            return skinScheme.schemeColors[plateIndex];
        }

        public virtual Color GetColor()
        {
            return GetScheme().ball;
        }

        public virtual void UpdateIndexes()
        {
            // A selection of 2001 is replaced by a store random index of the same type. Any other
            // selection is used as it is.
            index.selectBall = controller.controllers.store.GetCurrentIndex(Item.Type.BALL);
            index.selectSkin = controller.controllers.store.GetCurrentIndex(Item.Type.SKIN);
            index.selectSong = controller.controllers.store.GetCurrentIndex(Item.Type.SONG);
            index.song = index.selectSong;

            switch (index.selectBall)
            {
                case 2001:
                    index.ball = controller.controllers.store.GetRandomIndex(Item.Type.BALL, true);
                    break;
                default:
                    index.ball = index.selectBall;
                    break;
            }

            switch (index.selectSkin)
            {
                case 2001:
                    index.skin = controller.controllers.store.GetRandomIndex(Item.Type.SKIN, true);
                    break;
                 default:
                    index.skin = index.selectSkin;
                    break;
            }

            // A skin of 0 becomes 2002, which GetSkinIndex turns into 0. A negative song becomes
            // 0.
            if(index.skin == 0)
            {
                index.skin = 2002;
            }

            if(index.song < 0)
            {
                index.song = 0;
            }
        }

        public virtual Color GetColor(float h)
        {
            // Returns the current ball colour with its HSL lightness set to 1.
            ColorHSL color = ColorHSL.FromColor(GetColor());
            color.l = 1;
            return ColorHSL.ToColor(color);
        }

        public virtual void UpdateMenu()
        {
            // Update* methods call their targets in the order character, generator, control,
            // counter, so anything a later call reads from an earlier one is already updated this
            // frame.
            controller.character.UpdateMenu();
            controller.generator.UpdateMenu();
            controller.control.UpdateMenu();
            controller.counter.UpdateMenu();
        }

        public virtual void UpdatePrepare()
        {
            controller.character.UpdatePrepare();
            controller.generator.UpdatePrepare();
            controller.control.UpdatePrepare();
            controller.counter.UpdatePrepare();
        }

        public virtual void UpdateGame()
        {
            controller.character.UpdateGame();
            controller.generator.UpdateGame();
            controller.control.UpdateGame();
            controller.counter.UpdateGame();
        }

        public virtual void UpdateFinish()
        {
            controller.character.UpdateFinish();
            controller.generator.UpdateFinish();
            controller.control.UpdateFinish();
            controller.counter.UpdateFinish();
        }

        public virtual void UpdateRevive()
        {
            controller.character.UpdateRevive();
            controller.generator.UpdateRevive();
            controller.control.UpdateRevive();
            controller.counter.UpdateRevive();
        }

        /// <summary>
        /// This is empty. Song updates reach none of the components.
        /// </summary>
        public virtual void UpdateSong()
        {

        }

        public virtual void UpdateStore()
        {
            controller.character.UpdateStore();
            controller.generator.UpdateStore();
            controller.control.UpdateStore();
            controller.counter.UpdateStore();
        }

        public virtual void UpdateRent()
        {
            controller.character.UpdateRent();
            controller.generator.UpdateRent();
            controller.control.UpdateRent();
            controller.counter.UpdateRent();
        }

        public virtual void UpdateMore()
        {
            controller.character.UpdateMore();
            controller.generator.UpdateMore();
            controller.control.UpdateMore();
            controller.counter.UpdateMore();
        }

        public virtual void UpdateWheel()
        {
            controller.character.UpdateWheel();
            controller.generator.UpdateWheel();
            controller.control.UpdateWheel();
            controller.counter.UpdateWheel();
        }

        public virtual void UpdateCapture()
        {
            controller.character.UpdateCapture();
            controller.generator.UpdateCapture();
            controller.control.UpdateCapture();
            controller.counter.UpdateCapture();
        }

        public virtual void UpdatePromotion()
        {
            // Same fan-out as the other Update* methods.
            controller.character.UpdatePromotion();
            controller.generator.UpdatePromotion();
            controller.control.UpdatePromotion();
            controller.counter.UpdatePromotion();
        }
    }
}
