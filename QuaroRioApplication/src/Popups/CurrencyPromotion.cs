/*
 * Shows a reward popup for a caller-supplied amount. Show(int) stores value, then CustomShow
 * displays it, animates the icon and decorations, bursts 50 coin elements, credits value to
 * controller.counter and saves it. The popup has no buttons and always closes itself 2.0s after
 * showing. CustomHide fades the parts out and destroys the popup after 0.5s.
 */
using DG.Tweening;
using QuaroRio.Audio;
using QuaroRio.Entities;
using QuaroRio.Platform;
using System;
using UnityEngine;

namespace QuaroRio.Application.Popups
{
    public class CurrencyPromotion : Popup
    {
        [Header("CurrencyPromotion references")]
        public Text text;
        public Node currency;
        public Node background;
        public Node decoration1;
        public Node decoration2;

        [Header("CurrencyPromotion audio references")]
        public Audio audio;

        /// <summary>
        /// Set only by Show(int); a bare Show would display and credit whatever value already held,
        /// 0 for a fresh instance.
        /// </summary>
        protected int value;

        protected override void OnCreate()
        {
            base.OnCreate();
            // The present sprite is picked once per creation.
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
        }

        public virtual void Show(int value)
        {
            // Stored before base Show so CustomShow reads the new amount.
            this.value = value;
            base.Show();
        }

        public override bool CustomShow()
        {
            Create();
            OnShow();

            background.Create();
            background.SetColor(1.0f, 1.0f, 1.0f, 1.0f);
            background.Sequence(background.Delay(0.05f), background.Color(0.3f, 0.12f, 0.12f, 0.12f, 1.0f));

            // The label shows the same value that is credited below.
            text.SetData(value);

            currency.Create();
            currency.SetFade(0.0f);
            currency.SetScale(0.0f);
            currency.Spawn(
                currency.Sequence(
                    currency.Delay(0.5f),
                    currency.Finish(() =>
                    {
                        // The burst always spawns 50 coins whatever the amount, so a value of 10
                        // or 500 looks the same.
                        for (int i = 0; i < 50; i++)
                        {
                            Node element = controller.elements.currency.Create();
                            element.SetParent(background, false);
                            element.SetFade(1.0f);
                            element.SetScale(0.0f);
                            element.SetRotation(0.0f, 0.0f, 0.0f);
                            // Coins land at a random x in -400..400 and y in -600..600 under the
                            // background, then fade and move 200 to 400 units down on y,
                            // destroying themselves when the fade ends.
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

                        // The value is credited as given, with no check on its sign or size, and
                        // saved straight away.
                        controller.counter.OnCurrency(value);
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
            decoration1.SetRotation(0.0f);
            // decoration1 fades only to 0.4 alpha, and its Incremental looping rotation never ends
            // on its own until CustomHide stops it.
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

            // The timed hide fires at 2.0s, after the 0.5s credit has run.
            Sequence(
                Delay(2.0f),
                Finish(() => { Hide(); })
            );

            return true;
        }
        public override bool CustomHide()
        {
            // Background 0.3+0.2=0.5s, currency and decoration2 0.2+0.2=0.4s, decoration1 0.2s, so
            // every fade finishes by the 0.5s Destroy.
            background.Sequence(background.Delay(0.3f), background.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f));

            // Running show tweens are stopped first so they stop driving the nodes during the
            // fade-out.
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

            // The popup is destroyed, and OnHide called, once the longest fade has ended.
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

        [Serializable]
        public struct Audio
        {
            public AudioSource action;
        }
    }
}
