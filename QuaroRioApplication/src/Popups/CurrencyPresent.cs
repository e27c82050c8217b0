/*
 * Shows a reward popup that animates a currency icon and bursts coin elements over the background.
 * It credits 50 currency to controller.counter and saves it, then either offers action and close
 * buttons or dismisses itself. Show(Type) stores the mode in type before calling base Show, and
 * CustomShow reads it to decide. In FIRST mode, OnAction plays an incentivized ad; on success it
 * tears the popup down and reopens it as SECOND, which credits again and hides itself after two
 * seconds. CustomHide fades every part out and destroys the popup after 0.5 seconds, and OnHide
 * then destroys both buttons.
 */
using DG.Tweening;
using QuaroRio.Audio;
using QuaroRio.Entities;
using QuaroRio.Platform;
using System;
using UnityEngine;

namespace QuaroRio.Application.Popups
{
    public class CurrencyPresent : Popup
    {
        [Header("CurrencyPresent references")]
        public Buttons buttons;
        public Texts texts;
        public Node currency;
        public Node background;
        public Node decoration1;
        public Node decoration2;

        [Header("CurrencyPresent audio references")]
        public Audio audio;

        /// <summary>
        /// Defaults to NONE, which matches no case in CustomShow's switch, so a popup shown that
        /// way gets no buttons and no timed hide.
        /// </summary>
        protected Type type = Type.NONE;

        protected override void OnCreate()
        {
            base.OnCreate();
            // The present sprite is picked once per creation, so each newly created popup may show
            // a different image.
            decoration2.SetSprite(string.Format("present.{0}", Math.Random(1, 6)));
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnShow()
        {
            base.OnShow();
        }
        public override void OnHide()
        {
            base.OnHide();

            // Both buttons are destroyed on every hide; CustomShow recreates them only for FIRST,
            // so the SECOND show after an ad has no buttons.
            buttons.action.Destroy();
            buttons.close.Destroy();
        }

        /// <summary>
        /// Callers must use this overload rather than a bare Show so that type is set before
        /// CustomShow reads it.
        /// </summary>
        public virtual void Show(Type type)
        {
            this.type = type;
            base.Show();
        }

        public override bool CustomShow()
        {
            // Create and OnShow run first so the popup itself exists before its child nodes are
            // created and animated.
            Create();
            OnShow();

            background.Create();
            background.SetColor(1.0f, 1.0f, 1.0f, 1.0f);
            // The background starts white and, after 0.05s, tints over 0.3s to a dark grey of 0.12
            // on each channel at full alpha.
            background.Sequence(background.Delay(0.05f), background.Color(0.3f, 0.12f, 0.12f, 0.12f, 1.0f));

            // The label shows the same 50 that is credited below, so the two literals must change
            // together.
            texts.currency.SetData(50);

            currency.Create();
            // The icon starts invisible at zero scale, and both of its sequences wait 0.5s so it
            // fades and grows in together.
            currency.SetFade(0.0f);
            currency.SetScale(0.0f);
            currency.Spawn(
                currency.Sequence(
                    currency.Delay(0.5f),
                    currency.Finish(() => 
                    {
                        for (int i = 0; i < 50; i++)
                        {
                            // Each of the 50 coins comes from controller.elements.currency and is
                            // placed at a random x in -400..400 and y in -600..600. It scales up,
                            // then fades over 0.2s while moving 200 to 400 units down on y, and
                            // destroys itself when its fade ends.
                            Node element = controller.elements.currency.Create();
                            element.SetParent(background, false);
                            element.SetFade(1.0f);
                            element.SetScale(0.0f);
                            element.SetRotation(0.0f, 0.0f, 0.0f);
                            element.SetPosition(Math.Random(-400.0f, 400.0f), Math.Random(-600.0f, 600.0f), 0.0f);
                            element.Sequence(
                                element.Delay(0.0f, 0.1f),
                                element.Scale(0.6f, 1.0f).SetEase(Ease.OutElastic, 3.0f, 0.0f),
                                element.Delay(0.0f, 0.2f),
                                element.Finish(() =>
                                {
                                    element.Spawn(
                                        element.Sequence(
                                            element.Fade(0.2f, 0.0f).SetEase(Ease.InSine),
                                            element.Finish(() =>
                                            {
                                                element.Destroy();
                                            })
                                        ),
                                        element.Sequence(
                                            element.MoveBy(0.2f, 0.0f, Math.Random(-400.0f, -200.0f)).SetEase(Ease.InSine)
                                        )
                                    );
                                })
                            );
                        }

                        controller.counter.OnCurrency(50);
                        // Save follows the credit directly, so the new total is written in the
                        // same step.
                        controller.counter.Save();

                        Sound.Play(audio.action, -1.0f, -1.0f);
                    }),
                    currency.Scale(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),
                currency.Sequence(
                    currency.Delay(0.5f),
                    currency.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                )
            );

            decoration1.Create();
            decoration1.SetFade(0.0f);
            decoration1.SetScale(0.0f);
            // decoration1 fades in only to 0.4 alpha. Its rotation sequence has no delay and
            // repeats with LoopType.Incremental, so each pass continues from where the last one
            // ended and it never finishes on its own.
            decoration1.SetRotation(0.0f);
            decoration1.Spawn(
                decoration1.Sequence(
                    decoration1.Delay(0.3f),
                    decoration1.Fade(0.6f, 0.4f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),
                decoration1.Sequence(
                    decoration1.Delay(0.3f),
                    decoration1.Scale(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),
                decoration1.Sequence(
                    decoration1.RotateBy(1.0f, 0.0f, 0.0f, 10.0f),
                    decoration1.Loops(LoopType.Incremental)
                )
            );

            decoration2.Create();
            decoration2.SetFade(0.0f);
            decoration2.SetScale(0.0f);
            // decoration2 enters at 0.2s, before decoration1 at 0.3s and the icon at 0.5s, which
            // staggers the entrance.
            decoration2.Spawn(
                decoration2.Sequence(
                    decoration2.Delay(0.2f),
                    decoration2.Scale(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),
                decoration2.Sequence(
                    decoration2.Delay(0.2f),
                    decoration2.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                )
            );

            switch (type)
            {
                // FIRST: the action button is placed at y 250 and made interactive at once, then
                // after 1.5s it fades in and moves 200 units up.
                case Type.FIRST:
                    {
                        buttons.action.Create();
                        buttons.action.SetFade(0.0f);
                        buttons.action.SetScale(1.0f);
                        buttons.action.SetPosition(0.0f, 250.0f);
                        buttons.action.SetInteractions(true);
                        buttons.action.Spawn(
                            buttons.action.Sequence(
                                buttons.action.Delay(1.5f),
                                buttons.action.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                            ),
                            buttons.action.Sequence(
                                buttons.action.Delay(1.5f),
                                buttons.action.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                            )
                        );

                        buttons.close.Create();
                        buttons.close.SetFade(0.0f);
                        buttons.close.SetScale(1.0f);
                        buttons.close.SetPosition(0.0f, 300.0f);
                        // The close button ignores input until its fade completes, that is 2.0s
                        // delay plus 0.6s fade, 2.6s after the show.
                        buttons.close.SetInteractions(false);
                        buttons.close.Spawn(
                            buttons.close.Sequence(
                                buttons.close.Delay(2.0f),
                                buttons.close.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f),
                                buttons.close.Finish(() => 
                                { 
                                    buttons.close.SetInteractions(true); 
                                })
                            )
                        );
                    }
                    break;
                case Type.SECOND:
                    {
                        // SECOND: no buttons are shown, and the popup hides itself 2.0s after
                        // showing, after the 0.5s credit has already run.
                        Sequence(
                            Delay(2.0f),
                            Finish(() => { Hide(); })
                        );
                    }
                    break;
            }

            return true;
        }
        public override bool CustomHide()
        {
            // Hide timings: background 0.3+0.2=0.5s, currency and decoration2 0.2+0.2=0.4s, action
            // 0.1+0.2=0.3s, close and decoration1 0.2s. Every fade therefore ends by the 0.5s
            // Destroy below.
            background.Sequence(background.Delay(0.3f), background.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f));

            // Show tweens, including decoration1's endless rotation, are stopped first so they
            // stop driving the nodes while the fade-out runs.
            decoration1.StopTweens(false);
            decoration1.Sequence(decoration1.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f));
            decoration2.StopTweens(false);
            decoration2.Spawn(
                            decoration2.Sequence(
                                decoration2.Delay(0.2f),
                                decoration2.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                            ),
                            decoration2.Sequence(
                                decoration2.Delay(0.2f),
                                decoration2.Scale(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                            )
            );
            currency.StopTweens(false);
            currency.Spawn(
                            currency.Sequence(
                                currency.Delay(0.2f),
                                currency.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                            ),
                            currency.Sequence(
                                currency.Delay(0.2f),
                                currency.Scale(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                            )
            );

            // Input is turned off before each button animates out, so neither can be pressed while
            // it fades.
            buttons.close.SetInteractions(false);
            buttons.close.StopTweens(false);
            buttons.close.Spawn(
                buttons.close.Sequence(
                    buttons.close.Delay(0.0f),
                    buttons.close.MoveBy(0.2f, 0.0f, -100.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                ),
                buttons.close.Sequence(
                    buttons.close.Delay(0.0f),
                    buttons.close.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                )
            );

            buttons.action.SetInteractions(false);
            buttons.action.StopTweens(false);
            buttons.action.Spawn(
                buttons.action.Sequence(
                    buttons.action.Delay(0.1f),
                    buttons.action.MoveBy(0.2f, 0.0f, -100.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                ),
                buttons.action.Sequence(
                    buttons.action.Delay(0.1f),
                    buttons.action.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                )
            );

            // Destroy runs before OnHide, so the buttons are destroyed after the popup itself.
            Sequence(
                Delay(0.5f),
                Finish(() => 
                { 
                    Destroy();
                    OnHide();
                })
            );

            return true;
        }

        public virtual void OnAction()
        {
            // On a true result the popup is destroyed and hidden at once, without the hide
            // animation, and reopened as SECOND. On false nothing happens and the FIRST buttons
            // stay. The second callback shows controller.popups.process while its flag is true and
            // hides it when false.
            Ad.Show(Ad.Type.INCENTIVIZED, (state) =>
            {
                if (state)
                {
                    Destroy();
                    OnHide();

                    Show(Type.SECOND);
                }
            },
            (state) =>
            {
                if (state == true)
                {
                    controller.popups.process.Show();
                }
                else
                {
                    controller.popups.process.Hide();
                }
            });
        }
        public virtual void OnClose()
        {
            // Runs the animated Hide with an empty completion callback.
            Hide(() => 
            {
            });
        }

        [Serializable]
        public struct Buttons
        {
            public Button action;
            public Button close;
        }
        [Serializable]
        public struct Texts
        {
            public Text currency;
        }
        [Serializable]
        public struct Audio
        {
            public AudioSource action;
        }

        /// <summary>
        /// Selects the CustomShow branch: FIRST shows buttons, SECOND auto-hides, NONE does
        /// neither.
        /// </summary>
        public enum Type
        {
            NONE,
            FIRST,
            SECOND
        }
    }
}
