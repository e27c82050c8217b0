/*
 * Social button that shows a one-time reward badge. OnCreate reveals the background only while the
 * storage flag keyed by index is unset: after a one-second delay it fades the badge in and moves
 * it down by 100 from y 35. A click while the badge exists reverses that motion and destroys the
 * badge when the tween ends. Half a second after the click it sets the flag and shows the currency
 * promotion with 50, so the badge and its reward appear only until that click.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QuaroRio.Application.Misc.Buttons
{
    using Math = QuaroRio.Core.Math;

    using Action = QuaroRio.Entities.Action;
    using Storage = QuaroRio.Core.Storage.Local;
    using Text = QuaroRio.Entities.Text;

    using Times = QuaroRio.Misc.Times;
    using Sound = QuaroRio.Audio.Sound;

    using Button = QuaroRio.Entities.Button;

    public class Social : Button
    {
        [Header("Entity references")]
        public Controller controller;

        [Header("Social references")]
        public Node background;

        [Header("SocialButton settings")]
        public string index;

        protected override void OnCreate()
        {
            base.OnCreate();

            if(!Storage.GetBool(index))
            {
                background.Create();
                Node_Position.SetPosition(background, 0, 35);
                Node_Color.SetFade(background, 0);

                background.Spawn( // Background transform
                    background.Sequence(Tweener_Delay.Delay(background, 1), Tweener_Color.Fade(background, 0.6, 1).SetEase(Ease.OutElastic, 0, 0.6f)),
                    background.Sequence(Tweener_Delay.Delay(background, 1), Tweener_Move.MoveBy(background, 0.6, 0, -100).SetEase(Ease.OutElastic, 0, 0.6f))
                );
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            background.Destroy();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();

            // Clicks after the badge is gone, or when it was never created, run only the base
            // click behaviour.
            if(background.states.create)
            {
                background.Spawn(
                    background.Sequence(Tweener_Color.Fade(background, 0.6, 0).SetEase(Ease.InElastic, 0, 0.6f)),
                    background.Sequence(Tweener_Move.MoveBy(background, 0.6, 0, 100).SetEase(Ease.InElastic, 0, 0.6f), Tweener_Misc.Finish(background, () =>
                    {
                        background.Destroy();
                    }))
                );

                Sequence(
                    Tweener_Delay.Delay(this, 0.5),
                    Tweener_Misc.Finish(this, () =>
                        {
                            Storage.SetBool(index, true);
                            controller.popups.currency.promotion.Show(50);
                        })
                    );
            }
        }
    }
}
