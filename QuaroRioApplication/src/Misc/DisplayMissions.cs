/*
 * Shows the current mission card, with a title carrying the mission index, a description text and
 * a progress child, all read from the mission controller on creation. In the FINISH state, once
 * the current mission has more than four attempts, the card grows after a one-second delay and
 * then reveals a skip button. Pressing skip plays an incentivized ad. On success the button
 * shrinks away and the card slides down. The card is then rebuilt around the next mission and
 * slides back up. On failure the button shakes. A second ad callback shows or hides the processing
 * popup.
 */
namespace QuaroRio.Application.Misc
{
    using System;
    using DG.Tweening;
    using QuaroRio.Entities;
    using QuaroRio.Platform;
    using UnityEngine;
    using Application.Entities;

    public class DisplayMissions : QuaroRio.Application.Entities.Entity
    {
        #region Custom Variables

        /// <summary>
        /// Holds the skip button, which is only created in the FINISH path of OnCreate. For that
        /// reason OnDestroy checks it for null before destroying it.
        /// </summary>
        [Header("DisplayMissions references")]
        public Buttons buttons;

        public Texts texts;
        
        [Header("DisplayMissions references")]
        public Node progress;

        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();

            // The card starts at zero width and 550 height. The FINISH path later tweens it to
            // 1000 by 650, which leaves room for the skip button.
            Node_Size.SetSize(this, 0, 550);
            
            // The progress child is created here and destroyed in OnDestroy, so its lifetime
            // matches the card's.
            progress.Create();
            
            texts.description.SetText(controller.controllers.mission.GetCurrentMissionDescription());
            texts.title.SetData(controller.controllers.mission.GetCurrentMissionIndex(), 100);

            switch (controller.state)
            {
                // The skip offer appears only on a finished run from the fifth attempt on
                // (attempts above 4). Every other state leaves the card at its initial size with
                // no button.
                case Controller.State.FINISH when controller.controllers.mission.GetCurrentMission().values.attempts > 4:
                    // The steps run in order: a one-second wait, then an empty finish callback,
                    // then an elastic grow to 1000 by 650 over 0.6 seconds. The skip button is set
                    // up only once the growth has ended.
                    Sequence
                    (
                        Tweener_Delay.Delay(this,1),
                        Tweener_Misc.Finish
                            (
                                this, () =>
                                {
                                }
                            ),
                        Tweener_Size.Size(this, 0.6f, 1000, 650).SetEase(Ease.OutElastic, 0, 0.6f),
    
                        Tweener_Misc.Finish
                        (
                            this, () =>
                            {
                                // Before its reveal the button is reset to fully faded, zero scale
                                // and position (0, -160), so every reveal starts from the same
                                // state.
                                buttons.skip.Create();
                                Node_Color.SetFade(buttons.skip, 0);
                                Node_Scale.SetScale(buttons.skip, 0);
                                Node_Position.SetPosition(buttons.skip, 0, -160);
                                buttons.skip.SetInteractions(true);
                                
                                // Scale and fade run as two parallel sequences, each after a 0.2
                                // second delay, so the button pops in and fades in at the same
                                // time.
                                buttons.skip.Spawn
                                (
                                    buttons.skip.Sequence
                                    (
                                        Tweener_Delay.Delay(buttons.skip, 0.2f),
                                        Tweener_Scale.Scale(buttons.skip, 0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f)
                                    ),
                                    buttons.skip.Sequence
                                    (
                                        Tweener_Delay.Delay(buttons.skip, 0.2f),
                                        Tweener_Color.Fade(buttons.skip, 0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f)
                                    )
                                );
                            }
                        )
                    );
                    break;
            }
        }
        
        #endregion

        #region Custom Events

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            progress.Destroy();

            if (buttons.skip != null)
            {
                buttons.skip.Destroy();
            }
        }
        
        #endregion

        #region Custom Events

        public virtual void OnSkip()
        {
            // The first callback gets whether the ad succeeded. The second gets a flag that shows
            // the processing popup when true and hides it when false.
            Ad.Show
                (
                    Ad.Type.INCENTIVIZED,
                    state =>
                    {
                        if (state)
                        {
                            // Interactions are turned off and running tweens stopped before the
                            // exit animation. This stops a second tap from starting another ad
                            // while the button leaves, and keeps a still-running reveal tween from
                            // fighting the shrink.
                            buttons.skip.SetInteractions(false);
                            buttons.skip.StopTweens();

                            buttons.skip.Spawn
                                (
                                    buttons.skip.Sequence
                                    (
                                        Tweener_Delay.Delay(buttons.skip, 0.5f),
                                        Tweener_Scale.Scale(buttons.skip, 0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f),
                                        Tweener_Misc.Finish
                                            (
                                                buttons.skip, () =>
                                                {
                                                    buttons.skip.Destroy();

                                                    // With the button gone, the card tweens back to 1000
                                                    // by 550 and moves to y = -550, then is rebuilt once
                                                    // that motion ends.
                                                    Sequence
                                                            (
                                                                
                                                                Tweener_Size.Size(this, 0.6f, 1000, 550).SetEase(Ease.OutElastic, 0, 0.6f),
                                                                Tweener_Move.Move(this, 0.6f, 0, -550).SetEase(Ease.OutElastic, 0, 0.6f),
                                                        
                                                                Tweener_Misc.Finish
                                                                    (
                                                                        this, () =>
                                                                        {
                                                                            // The mission is skipped between Destroy and Create,
                                                                            // so the rebuilt card reads the next mission's
                                                                            // title, description and progress instead of the
                                                                            // skipped one.
                                                                            Destroy(true);

                                                                            controller.controllers.mission.SkipMission();
                                                                            
                                                                            Create(true);
                                                                    
                                                                            // After the rebuild the card slides from y = -550 up
                                                                            // to y = -60.
                                                                            Spawn
                                                                            (
                                                                                Sequence
                                                                                (
                                                                                    Tweener_Move.Move(this, 0.6f, 0, -60).SetEase(Ease.OutElastic, 0, 0.6f)
                                                                                )
                                                                            );
                                                                        }
                                                                    )
                                                            );
                                                }
                                            )
                                    )
                                );
                        }
                        else
                        {
                            // On a failed or cancelled ad the button shakes by offsets 10, -20, 20
                            // and -10. These sum to zero, so it ends where it started and stays
                            // clickable for another try.
                            buttons.skip.Sequence
                                (
                                    Tweener_Move.MoveBy(buttons.skip, 0.1f, 10, 0).SetEase(Ease.InSine),
                                    Tweener_Move.MoveBy(buttons.skip, 0.1f, -20, 0).SetEase(Ease.InSine),
                                    Tweener_Move.MoveBy(buttons.skip, 0.1f, 20, 0).SetEase(Ease.InSine),
                                    Tweener_Move.MoveBy(buttons.skip, 0.1f, -10, 0).SetEase(Ease.InSine)
                                );
                        }
                    },
                    
                    state =>
                    {
                        if (state)
                        {
                            controller.popups.process.Show();
                        }
                        else
                        {
                            controller.popups.process.Hide();
                        }
                    }
                );
        }
        
        #endregion

        #region Custom Classes

        [Serializable]
        public struct Buttons
        {
            public QuaroRio.Entities.Button skip;
        }
        
        [Serializable]
        public struct Texts
        {
            public QuaroRio.Entities.Text title;
            public QuaroRio.Entities.Text description;
        }
        #endregion
    }
}
