/*
 * Runs a daily promotion screen that picks one of seven steps from a counter and a timestamp kept
 * in Storage. OnShow advances or resets the step according to the hours elapsed, then creates
 * seven element nodes that OnHide destroys again. CustomShow fades in the environment background
 * and slides this screen's background in. OnComplete later reveals the close button, and
 * CustomHide plays the exit tweens before Destroy and OnHide.
 */
using System;
using DG.Tweening;
using UnityEngine;
using QuaroRio.Entities;
using QuaroRio.Platform.Firebase;

namespace QuaroRio.Application.Screens
{
    public partial class Promotion : Screen 
    {
        [Header("Promotion references")]
        public Buttons buttons;
        public Texts texts;
        public Node background;
        public Node element1;
        public Node element2;
        public Node element3;
        public Node element4;
        public Node element5;
        public Node element6;
        public Node element7;

        /// <summary>
        /// Step set by the last OnShow: 1 to 7 after an advance, or the raw stored value when read
        /// back within 24 hours, which is 0 after a wrap.
        /// </summary>
        protected int index;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnShow()
        {
            base.OnShow();
            // Nothing changes unless 24 hours have passed since the stored time, so reopening on
            // the same day reads back the same index.
            if (!Times.HoursElapsedSince("promotion.time", 24))
            {
                index = Storage.GetInt("promotion.index");
            }
            else
            {
                // At 48 hours or more the run restarts at step 1, and between 24 and 48 hours it
                // advances by one. Both paths store the current time. Example: a stored 3 read 30
                // hours later gives 4, and 50 hours later gives 1.
                if (Times.HoursElapsedSince("promotion.time", 48))
                {
                    Storage.SetInt("promotion.time", Times.Now());
                    index = 1;
                }
                else
                {
                    Storage.SetInt("promotion.time", Times.Now());
                    index = Storage.GetInt("promotion.index") + 1;
                }
                // Reaching 8 wraps the shown step to 1 but stores 0, so the next advance computes
                // 0 + 1 = 1 again.
                if (index >= 8)
                {
                    index = 1;
                    Storage.SetInt("promotion.index", 0);
                    Storage.Save();
                }
                else
                {
                    Storage.SetInt("promotion.index", index);
                    Storage.Save();
                }
            }
            element1.Create();
            element2.Create();
            element3.Create();
            element4.Create();
            element5.Create();
            element6.Create();
            element7.Create();
        }

        public override void OnHide()
        {
            base.OnHide();
            element1.Destroy();
            element2.Destroy();
            element3.Destroy();
            element4.Destroy();
            element5.Destroy();
            element6.Destroy();
            element7.Destroy();
        }

        public override bool CustomShow()
        {
            // The environment background fades on its own node, and then Create and OnShow run, so
            // the index update happens inside CustomShow.
            controller.environment.background.Sequence
            (
                Fade(controller.environment.background, 0.5F, 1F)
            );
            Create();
            OnShow();
            background.Create();
            background.SetFade(1F);
            // Starting at an x equal to the controller width and moving to the origin slides the
            // background in from the side with an elastic ease.
            background.SetPosition(controller.GetWidth(), 0F);
            background.Sequence
            (
                Move(background, 1F, 0F, 0F, 0F).SetEase(Ease.OutElastic, 0F, 0.6F)
            );
            return true;
        }

        public override bool CustomHide()
        {
            // Spawn groups a fade and a move. Only the move's sequence holds Finish, so Destroy
            // and OnHide run once the background reaches a y of controller height plus 400.
            background.Spawn
            (
                background.Sequence
                (
                    Fade(background, 0.5F, 0F)
                ),
                background.Sequence
                (
                    Move(background, 1F, 0F, controller.GetHeight() + 400F, 0F).SetEase(Ease.OutElastic, 0F, 0.6F),
                    Finish(background, () =>
                    {
                        Destroy();
                        OnHide();
                    })
                )
            );
            // Input is cut and running tweens, such as the reveal from OnComplete, are stopped
            // before the exit tweens start.
            buttons.close.SetInteractions(false);
            buttons.close.StopTweens();
            buttons.close.Spawn
            (
                buttons.close.Sequence
                (
                    MoveBy(buttons.close, 0.2F, 0F, -100F).SetEase(Ease.InElastic, 0F, 0.6F)
                ),
                buttons.close.Sequence
                (
                    Fade(buttons.close, 0.2F, 0F).SetEase(Ease.InElastic, 0F, 0.6F)
                )
            );
            return true;
        }

        /// <summary>
        /// After a delay of 3 the background moves to a y of 100. The close button starts
        /// transparent at (0, 100) and is interactive at once, then after 3.25 it moves by 200 on y
        /// and fades in.
        /// </summary>
        public virtual void OnComplete()
        {
            background.Sequence
            (
                Delay(background, 3F),
                Move(background, 1F, 0F, 100F, 0F).SetEase(Ease.OutElastic, 0F, 0.6F)
            );
            buttons.close.Create();
            buttons.close.SetFade(0F);
            buttons.close.SetPosition(0F, 100F);
            buttons.close.SetInteractions(true);
            buttons.close.Spawn
            (
                buttons.close.Sequence
                (
                    Delay(buttons.close, 3.25F),
                    MoveBy(buttons.close, 0.6F, 0F, 200F).SetEase(Ease.OutElastic, 0F, 0.6F)
                ),
                buttons.close.Sequence
                (
                    Delay(buttons.close, 3.25F),
                    Fade(buttons.close, 0.6F, 1F).SetEase(Ease.OutElastic, 0F, 0.6F)
                )
            );
        }

        // callback button
        public virtual void OnClose()
        {
            // The next state depends on controller.previousState: from GAME or REVIVE it goes to
            // FINISH, from NONE it stays, anything else resets to NONE.
            Hide(() => 
            {
                switch(controller.previousState)
                {
                    case Controller.State.NONE:
                        break;
                    case Controller.State.GAME:
                    case Controller.State.REVIVE:
                        controller.ChangeState(Controller.State.FINISH);
                        break;
                    default:
                        controller.ChangeState(Controller.State.NONE);
                        break;
                    }
            });
        }

        public virtual int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// Uses the same 24-hour test that makes OnShow advance the index.
        /// </summary>
        public virtual bool State()
        {
            return Times.HoursElapsedSince("promotion.time", 24);
        }

        [Serializable]
        public struct Buttons
        {
            public Button close;
        };
    }
}
