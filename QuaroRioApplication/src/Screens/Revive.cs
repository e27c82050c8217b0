/*
 * Offers the player a second chance at the end of a run, through a rewarded ad, before the
 * results. CustomShow builds every widget with staggered tweens, starts the revive sound and a
 * countdown ring. If the countdown is not stopped, it ends in OnClose, the same path as pressing
 * close. OnAction stops the countdown and shows an ad; only a completed reward hides the screen
 * and returns to GAME with counter.nextLevel set to true. OnClose instead sets it to false,
 * destroys the character and moves to FINISH. Both paths leave through Hide, whose CustomHide
 * stops all tweens, fades everything out and, 0.3 s later, calls Destroy and then OnHide.
 */
using System;
using UnityEngine;
using QuaroRio.Entities;
using QuaroRio.Platform;
using QuaroRio.Audio;
using DG.Tweening;
using QuaroRio.Platform.Firebase;

namespace QuaroRio.Application.Screens
{
    public class Revive : Screen
    {
        [Header("Revive references")]
        public Buttons buttons;
        /// <summary>
        /// Score value, completion percentage and a decorative text that pops in by scale.
        /// </summary>
        public Texts texts;
        public Node score;
        /// <summary>
        /// Spins without end once shown, so it needs StopTweens on hide.
        /// </summary>
        public Node decoration1;
        /// <summary>
        /// Countdown ring; its finished progress tween is the timeout that closes the offer.
        /// </summary>
        public Node decoration2;

        [Header("Revive audio references")]
        public Audio audio;

        public override void OnShow()
        {
            base.OnShow();
        }

        /// <summary>
        /// Runs from the delayed finish in CustomHide, after Destroy, and releases the score node
        /// and both buttons created in CustomShow.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            score.Destroy();
            buttons.action.Destroy();
            buttons.close.Destroy();
        }

        /// <summary>
        /// Builds the revive offer: dims the background to 0.8, plays the revive sound and animates
        /// score, progress, buttons and a countdown ring.
        /// </summary>
        public override bool CustomShow()
        {
            // Dims to 0.8 rather than fully opaque, so the level stays faintly visible behind the
            // offer.
            controller.environment.background.Sequence
            (
                Fade(controller.environment.background, 0.25F, 0.8F)
            );
            // Create comes before OnShow, in the same order Promotion uses.
            Create();
            OnShow();
            Sound.Play(audio.revive);
            // texts
            texts.score.Create();
            // The score is copied once at show time, so later changes to the counter are not
            // reflected here.
            texts.score.SetData(new int[1] { controller.counter.values.score.current });
            texts.score.SetFade(1F);
            // Starts at y = -300 and the MoveBy of -100 settles it at -400; a zero delay starts
            // the move at once.
            texts.score.SetPosition(0F, -300F);
            texts.score.Spawn
            (
                texts.score.Sequence
                (
                    Delay(texts.score, 0F),
                    MoveBy(texts.score, 0.6F, 0F, -100F).SetEase(Ease.OutElastic, 0F, 0.6F)
                )
            );
            texts.complete.Create();
            // Level progress is turned into a whole percentage; 0.456 becomes 45, since the cast
            // truncates.
            float value = 100F * controller.counter.GetLevelProgress();
            texts.complete.SetData(new int[1] { (int)value });
            // decoration 3
            texts.decoration.Create();
            texts.decoration.SetFade(1F);
            // Scale 0 hides it until the 0.7 s delay ends, so it pops in after the score and
            // buttons, which start at 0.5 s.
            texts.decoration.SetScale(0F);
            texts.decoration.Spawn
            (
                texts.decoration.Sequence
                (
                    Delay(texts.decoration, 0.7F),
                    Scale(texts.decoration, 0.6F, 1F).SetEase(Ease.OutElastic, 0F, 0.6F)
                )
            );
            // score
            score.Create();
            score.SetFade(0F);
            // Starts at -700 and moves up by 100 to rest at -600 while fading from 0 to 1.
            score.SetPosition(0F, -700F);
            score.Spawn
            (
                score.Sequence
                (
                    Delay(score, 0.5F),
                    MoveBy(score, 0.6F, 0F, 100F).SetEase(Ease.OutElastic, 0F, 0.6F)
                ),
                score.Sequence
                (
                    Delay(score, 0.5F),
                    Fade(score, 0.6F, 1F).SetEase(Ease.OutElastic, 0F, 0.6F)
                )
            );
            // action
            buttons.action.Create();
            buttons.action.SetFade(0F);
            // Starts at 350 and moves by 200 to rest at 550.
            buttons.action.SetPosition(0F, 350F);
            buttons.action.SetInteractions(true);
            buttons.action.Spawn
            (
                buttons.action.Sequence
                (
                    Delay(buttons.action, 0.5F),
                    MoveBy(buttons.action, 0.3F, 0F, 200F).SetEase(Ease.OutElastic, 0F, 0.6F)
                ),
                buttons.action.Sequence
                (
                    Delay(buttons.action, 0.5F),
                    Fade(buttons.action, 0.3F, 1F).SetEase(Ease.OutElastic, 0F, 0.6F)
                )
            );
            // close
            float delay = Parameters.GetFloat("revive_btn_close_delay");
            // The close button waits for the delay read from Parameters under
            // "revive_btn_close_delay" before fading in, so the offer is seen before it can be
            // dismissed.
            buttons.close.Create();
            buttons.close.SetFade(0F);
            buttons.close.SetPosition(0F, 400F);
            // Input stays off until the fade-in ends; the Finish step below turns it on.
            buttons.close.SetInteractions(false);
            buttons.close.Spawn
            (
                buttons.close.Sequence
                (
                    Delay(buttons.close, delay),
                    Fade(buttons.close, 0.6F, 1F).SetEase(Ease.OutElastic, 0F, 0.6F),
                    Finish(buttons.close, () => 
                    {
                        // Enabled only once the button is fully visible after the delay and fade.
                        buttons.close.SetInteractions(true);
                    })
                )
            );
            // decoration 1
            decoration1.Create();
            decoration1.SetFade(0F);
            // Rotation is reset to 0, so each show starts the spin from the same angle.
            decoration1.SetRotation(0F);
            // The first sequence fades only to 0.3, keeping the ornament faint. The second rotates
            // by 10 per second, and the Incremental loop adds each turn to the last, so the spin
            // never stops.
            decoration1.Spawn
            (
                decoration1.Sequence(Delay(decoration1, 0.5F), Fade(decoration1, 0.6F, 0.3F).SetEase(Ease.OutElastic, 0F, 0.6F)),
                decoration1.Sequence(RotateBy(decoration1, 1F, 0F, 0F, 10F), Loops(decoration1, LoopType.Incremental))
            );
            // decoration 2
            float progress = Parameters.GetFloat("revive_progress");
            decoration2.Create();
            decoration2.SetFade(0F);
            decoration2.SetProgress(1F);
            decoration2.Spawn
            (
                decoration2.Sequence
                (
                    Fade(decoration2, 0.6F, 1F).SetEase(Ease.OutElastic, 0F, 0.6F),
                    Progress(decoration2, progress, 0F),
                    Finish(decoration2, () =>
                    {
                        // Reached only when the countdown runs out untouched; it declines the
                        // revive just as the close button does.
                        OnClose();
                    })
                )
            );
            return true;
        }

        /// <summary>
        /// Stops every running tween before the exit fades so looping decorations and the countdown
        /// can't override them; the screen is destroyed 0.3 s later.
        /// </summary>
        public override bool CustomHide()
        {
            // texts
            texts.decoration.StopTweens();
            // Each looping or pending tween is stopped before its exit fade; otherwise the
            // rotation loop or the countdown's OnClose could still run after the screen is gone.
            texts.decoration.Sequence
            (
                Fade(texts.decoration, 0.2F, 0F)
            );
            // decoration 1
            decoration1.StopTweens();
            decoration1.Sequence
            (
                Fade(decoration1, 0.2F, 0F)
            );
            // decoration 2
            decoration2.StopTweens();
            decoration2.Sequence
            (
                Fade(decoration2, 0.2F, 0F)
            );
            // close
            buttons.close.SetInteractions(false);
            // Stopping tweens also cancels the pending Finish that would turn close interactions
            // back on during the exit.
            buttons.close.StopTweens();
            buttons.close.Spawn
            (
                buttons.close.Sequence
                (
                    Delay(buttons.close, 0F),
                    MoveBy(buttons.close, 0.2F, 0F, -100F).SetEase(Ease.InElastic, 0F, 0.6F)
                ),
                buttons.close.Sequence
                (
                    Delay(buttons.close, 0F),
                    Fade(buttons.close, 0.2F, 0F).SetEase(Ease.InElastic, 0F, 0.6F)
                )
            );
            // action
            buttons.action.SetInteractions(false);
            buttons.action.StopTweens();
            // The 0.1 s delay makes the action button leave just after the close button.
            buttons.action.Spawn
            (
                buttons.action.Sequence
                (
                    Delay(buttons.action, 0.1F),
                    MoveBy(buttons.action, 0.2F, 0F, -100F).SetEase(Ease.InElastic, 0F, 0.6F)
                ),
                buttons.action.Sequence
                (
                    Delay(buttons.action, 0.1F),
                    Fade(buttons.action, 0.2F, 0F).SetEase(Ease.InElastic, 0F, 0.6F)
                )
            );
            // The revive sound is stopped here because it was started in CustomShow and would keep
            // playing after the screen is gone.
            Sound.Stop(audio.revive);
            // controller
            Sequence
            (
                Delay(this, 0.3F),
                Finish(this, () =>
                {
                    // Destroy runs before OnHide, the same order as in Promotion's hide.
                    Destroy();
                    OnHide();
                })
            );
            return true;
        }

        // callback button
        public virtual void OnAction()
        {
            // Stopping the countdown first keeps it from reaching zero and calling OnClose while
            // the ad is on screen.
            decoration2.StopTweens();
            // The reward type is set before Show so the ad result is credited as a revive.
            Ad.rewardType = RewardType.REVIVE;
            // Takes two callbacks: the first gets the reward result, the second gets the loading
            // state.
            Ad.Show
            (
                 Ad.Type.INCENTIVIZED,
                 (Boolean state) =>
                 {
                     // Only a completed reward resumes the level: the background is cleared and
                     // GAME is entered with nextLevel set so play carries on.
                     if (state)
                     {
                         Hide(() =>
                         {
                             // Stopping the background first keeps the 0.8 dim tween from
                             // CustomShow from overriding this 0.2 s fade to clear.
                             controller.environment.background.StopTweens();
                             controller.environment.background.Sequence(Fade(controller.environment.background, 0.2F, 0F));
                             controller.counter.nextLevel = true;
                            controller.ChangeState(Controller.State.GAME);
                         });
                     }
                     else
                     {
                         // A failed or skipped ad re-enables close so the player can still leave,
                         // since the countdown is stopped.
                         buttons.close.SetInteractions(true);
                     }
                 },
                 (Boolean state) =>
                 {
                     // Second callback follows ad loading: true shows the busy popup, false
                     // removes it and frees the close button.
                     if(state)
                     {
                        controller.popups.process.Show();
                     }
                     else
                     {
                        controller.popups.process.Destroy();
                        buttons.close.SetInteractions(true);
                    }
                }
            );
        }

        // callback button
        public virtual void OnClose()
        {
            // A foreground cover is created and faded to opaque over 0.2 s; Hide starts only once
            // the cover is fully up.
            controller.environment.foreground.Create();
            // Any earlier foreground fade is stopped so it can't fight the fade-in.
            controller.environment.foreground.StopTweens();
            controller.environment.foreground.Sequence
            (
                Fade(controller.environment.foreground, 0.2F, 1F),
                Finish(controller.environment.foreground, () =>
                    {
                        Hide(() => 
                        {
                            // After the screen hides, the cover fades back out and destroys itself
                            // in its own Finish.
                            controller.environment.foreground.Sequence
                            (
                                Fade(controller.environment.foreground, 0.2F, 0F),
                                Finish(controller.environment.foreground, () =>
                                {
                                    controller.environment.foreground.Destroy();
                                })
                            );
                            // nextLevel false and destroying the character mark the run as over
                            // before FINISH.
                            controller.counter.nextLevel = false;
                            controller.character.Destroy();
                            controller.ChangeState(Controller.State.FINISH);
                        });
                    })
            );
        }

        /// <summary>
        /// Serializable so the clip reference can be assigned in the Unity inspector.
        /// </summary>
        [Serializable]
        public struct Audio
        {
            public AudioSource revive;
        };

        /// <summary>
        /// The action button starts the ad; the close button declines the revive.
        /// </summary>
        [Serializable]
        public struct Buttons
        {
            public Button action;
            public Button close;
        }

        /// <summary>
        /// Serializable so these labels can be assigned in the Unity inspector.
        /// </summary>
        [Serializable]
        public struct Texts
        {
            public Text score;
            public Text complete;
            public Text decoration;
        }
    }
}
