/*
 * Plays the reward popup for a finished mission: it animates a mission panel, a currency icon and
 * two decorations onto a darkened background, credits the current mission's currency reward
 * partway through that animation, and then reveals a close button. CustomShow builds everything in
 * a fixed timed chain in which each stage starts from the previous stage's Finish callback.
 * CustomHide stops those tweens and plays short exit tweens, then destroys the popup. OnClose
 * hides the popup and moves the controller to its FINISH state.
 */
using System;
using DG.Tweening;
using QuaroRio.Audio;
using UnityEngine;

namespace QuaroRio.Application.Popups
{
    public class CurrencyMission : Popup
    {
        [Header("CurrencyMission references")]
        public Buttons buttons;

        [Header("CurrencyMission audio references")]
        public Audio audio;

        [Header("CurrencyMission references")]
        public QuaroRio.Entities.Text text;

        /// <summary>
        /// Animated parts of the popup; CustomShow creates each one before tweening it, and
        /// OnDestroy tears down all of them except background.
        /// </summary>
        public Node mission;
        public Node currency;
        public Node background;
        public Node decoration1;
        public Node decoration2;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            
            // Runs at creation, so each new popup instance picks one random numbered "present."
            // sprite for the second decoration before it is shown.
            decoration2.SetSprite($"present.{Math.Random(1, 6)}");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            mission.Destroy();
            currency.Destroy();
            decoration1.Destroy();
            decoration2.Destroy();
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override bool CustomShow()
        {
            Create();
            OnShow();

            //  Background
            background.Create();
            // Starts fully white and opaque so the following tween visibly darkens it to a dim
            // grey backdrop.
            background.SetColor(1f, 1f, 1f, 1f);
            background.Sequence(
                background.Delay(0.05f),
                background.Color(0.3f, 0.12f, 0.12f, 0.12f, 1f)
            );

            //  Text
            text.SetData(controller.controllers.mission.GetCurrentMission().values.currency);
            
            //  Mission
            mission.Create();
            
            // Mission starts invisible and 200 units below centre; after 0.4 s it fades in and
            // rises to centre in two parallel sequences.
            mission.SetFade(0f);
            mission.SetPosition(0f, -200f);
            
            // Both sequences share the 0.4 s delay so fade and move stay in step; the move
            // sequence drives the rest of the popup through its two Finish callbacks.
            mission.Spawn(
                mission.Sequence(
                    mission.Delay(0.4f),
                    mission.Fade(1f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f)
                ),
                mission.Sequence(
                    mission.Delay(0.4f),
                    mission.Move(1f, 0, 0).SetEase(Ease.OutElastic, 0f, 0.6f),                    
                    mission.Finish(() =>
                    {
                        //  Currency
                        currency.Create();
                        
                        // Currency icon starts invisible and at zero scale so it can pop in.
                        currency.SetFade(0f);
                        currency.SetScale(0f);
                        
                        // Reward timing: 0.4 s delay plus the 1 s mission move plus this 0.5 s
                        // delay puts the coin burst and the currency credit about 1.9 s after
                        // showing, just before the icon scales up.
                        currency.Spawn(
                            currency.Sequence(
                                currency.Delay(0.5f),
                                currency.Finish(() =>
                                {
                                    // Spawns 50 short-lived coin elements from the controller's
                                    // currency element factory, each animated independently.
                                    for (var a = 0; a < 50; a++)
                                    {
                                        var element = controller.elements.currency.Create();
                                        
                                        // Parented under the background node; passing false keeps
                                        // the local position set below instead of preserving the
                                        // world position.
                                        element.SetParent(background, false);
                                        
                                        element.SetFade(1);
                                        
                                         // Coins start at zero scale and pop up to full size with
                                         // an elastic ease.
                                         element.SetScale(0f);
                                         
                                         element.SetRotation(0f, 0f, 0f);

                                         // Random spot inside a box 800 units wide, from x -400 to
                                         // 400, and 1100 units tall, from y -500 to 600.
                                         element.SetPosition(Math.Random(-400f, 400f), Math.Random(-500f, 600f));
                                         
                                         // Each random delay of 0 to 0.1 s before the pop and 0 to
                                         // 0.2 s after it staggers the coins so they do not move
                                         // in unison.
                                         element.Sequence(
                                             element.Delay(0f, 0.1f),
                                             element.Scale(0.6f, 1f).SetEase(Ease.OutElastic, 3f, 0f),
                                             element.Delay(0f, 0.2f),
                                             element.Finish(() =>
                                             {
                                                 // Fade-out and fall run in parallel over 0.2 s; the
                                                 // fall is a relative drop of 200 to 400 units.
                                                 element.Spawn(
                                                     element.Sequence(
                                                         element.Fade(0.2f, 0).SetEase(Ease.InSine),
                                                         element.Finish(() =>
                                                         {
                                                             // Only the fade sequence destroys the coin, which
                                                             // happens when the fade ends, at the same moment as
                                                             // the equal-length fall.
                                                             element.Destroy();
                                                         })
                                                     ),
                                                     element.Sequence(
                                                         element.MoveBy(0.2f, 0, Math.Random(-400f, -200f)).SetEase(Ease.InSine)
                                                     )
                                                 );
                                             })
                                         );
                                    }
                                      
                                    //  Set currency
                                    controller.counter.OnCurrency(controller.controllers.mission.GetCurrentMission().values.currency);
                                    // Credits the current mission's currency value and saves the
                                    // counter at once, so the reward is kept even if the popup is
                                    // closed right after.
                                    controller.counter.Save();
                                    
                                    // Plays the reward sound alongside the coin burst.
                                    Sound.Play(audio.action, -1, -1);
                                }),
                                currency.Scale(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f)
                            ),
                            currency.Sequence(
                                currency.Delay(0.5f),
                                currency.Fade(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f)
                            )
                        );
                        
                        //  Decoration
                        decoration1.Create();
                        
                        // First decoration fades in only to 0.4 alpha after 0.3 s, scales in, and
                        // from the start rotates 10 degrees per second about the z axis.
                        decoration1.SetFade(0);
                        decoration1.SetScale(0f);
                        decoration1.SetRotation(0f);
                        
                        decoration1.Spawn(
                            decoration1.Sequence(
                                decoration1.Delay(0.3f),
                                decoration1.Fade(0.6f, 0.4f).SetEase(Ease.OutElastic, 0f, 0.6f)
                            ),
                            decoration1.Sequence(
                                decoration1.Delay(0.3f),
                                decoration1.Scale(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f)
                            ),
                            decoration1.Sequence(
                                decoration1.RotateBy(1f, 0f, 0f, 10f),
                                decoration1.Loops(LoopType.Incremental)
                            )
                        );
                        
                        // Second decoration pops in with scale and fade after 0.2 s, showing the
                        // random sprite chosen in OnCreate.
                        decoration2.Create();
                        decoration2.SetFade(0);
                        decoration2.SetScale(0f);
                        
                        decoration2.Spawn(
                            decoration2.Sequence(
                                decoration2.Delay(0.2f),
                                decoration2.Scale(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f)
                            ),
                            decoration2.Sequence(
                                decoration2.Delay(0.2f),
                                decoration2.Fade(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f)
                            )
                        );
                    }),
	                mission.Move(1f, 0, -400f).SetEase(Ease.OutElastic, 0f, 0.6f),
                    mission.Finish(() =>
                    {
                        //  Button close
                        buttons.close.Create();

                        // Close button appears only after the mission panel has moved 400 units
                        // down, at y 300.
                        buttons.close.SetFade(0f);
                        buttons.close.SetScale(1f);
                        buttons.close.SetPosition(0f, 300f);

                        // Clicks are disabled until the fade-in Finish turns them back on, so the
                        // popup cannot be closed mid-animation.
                        buttons.close.SetInteractions(false);

                        buttons.close.Spawn(
                            buttons.close.Sequence(
                                buttons.close.Fade(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f),
                                buttons.close.Finish(() =>
                                {
                                    buttons.close.SetInteractions(true);
                                })
                            )
                        );
                    })
                )
            );

            // Returns as soon as the tweens are scheduled; the animation and the reward credit
            // happen later through callbacks.
            return true;
        }

        public override bool CustomHide()
        {
            // Background fades out after 0.3 s, so it outlasts the 0.2 s exit of the foreground
            // elements.
            background.Sequence(
                background.Delay(0.3f),
                background.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
            );
            
            // Stopping the running tweens first halts the endless rotation loop and any unfinished
            // show tween so they do not fight the exit tweens.
            decoration1.StopTweens(false);
            decoration1.Sequence(
                decoration1.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
            );
            
            decoration2.StopTweens(false);
            decoration2.Spawn(
                decoration2.Sequence(
                    decoration2.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
                ),
                decoration2.Sequence(
                    decoration2.Scale(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
                )
            );
            
            currency.StopTweens(false);
            currency.Spawn(
                currency.Sequence(
                    currency.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
                ),
                currency.Sequence(
                    currency.Scale(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
                )
            );
            
            mission.StopTweens(false);
            mission.Sequence(
                mission.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
            );
            
            // Disabled before the exit animation so a second close cannot be triggered while
            // hiding.
            buttons.close.SetInteractions(false);
            buttons.close.StopTweens(false);
            buttons.close.Spawn(
                buttons.close.Sequence(
                    buttons.close.MoveBy(0.2f, 0f, -100f).SetEase(Ease.InElastic, 0f, 0.6f)
                ),
                buttons.close.Sequence(
                    buttons.close.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f)
                )
            );

            // Waits 0.5 s, long enough for the 0.3 s delay plus the 0.2 s background fade, then
            // destroys the popup and reports it hidden.
            Sequence(
                this.Delay(0.5f),
                this.Finish(() =>
                {
                    Destroy();
                    OnHide();
                })
            );

            return true;
        }

        public virtual void OnClose()
        {
            // Runs the hide animation, then switches the controller to its FINISH state from the
            // hide callback.
            Hide(() =>
            {
                controller.ChangeState(Controller.State.FINISH);
            });
        }

        /// <summary>
        /// Serializable so the close button can be assigned in the Unity inspector.
        /// </summary>
        [Serializable]
        public struct Buttons
        {
            public QuaroRio.Entities.Button close;
        }

        /// <summary>
        /// Serializable holder for the AudioSource played when the currency reward is credited.
        /// </summary>
        [Serializable]
        public struct Audio
        {
            public AudioSource action;
        }
    }
}
