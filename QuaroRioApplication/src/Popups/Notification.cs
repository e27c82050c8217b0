/*
 * Shows a short self-dismissing notification: CustomShow slides it 100 units down into place,
 * holds it for one second, then calls OnShow and hides it automatically. CustomHide stops any
 * running tween, slides it back up, and then reports it hidden and destroys it.
 */
using DG.Tweening;
using UnityEngine;

namespace QuaroRio.Application.Popups
{
    public class Notification : QuaroRio.Popups.Popup
    {
        [Header("Notification references")]
        public Controller controller;

        public override bool CustomShow()
        {
            Create();

            this.SetPosition(0, 100);

            Spawn(
                Sequence(
                    this.Move(0.6f, 0, -100f).SetEase(Ease.OutElastic, 0f, 0.6f),
                    this.Delay(1f),
                    this.Finish(() =>
                    {
                        OnShow();
                        Hide();
                    })
                ));

            return true;
        }

        public override bool CustomHide()
        {
            // Stops the show sequence in case Hide is called before it finishes.
            StopTweens(false);

            Spawn(
                Sequence(
                    this.Move(0.4f, 0, 100f).SetEase(Ease.InElastic, 0f, 0.6f),
                    this.Finish(() =>
                    {
                        // OnHide runs before Destroy here, once the upward slide completes.
                        OnHide();
                        Destroy();
                    })
                ));

            return true;
        }
    }
}
