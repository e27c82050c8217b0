/*
 * Shows the best score next to an icon, with both tinted the same color. The number is read from
 * the counter on creation and again on each UpdateData call. When the counter flags the score as
 * updated, the whole display loops a pulse to 1.1 scale. At the same time the icon and text loop a
 * flash toward white and back, with 0.3 second halves.
 */
namespace QuaroRio.Application.Misc
{
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using Application.Entities;

    public class DisplayScore : QuaroRio.Application.Entities.Entity
    {
        #region Custom Variables

        [Header("DisplayScore references")]
        public Node icon;

        public QuaroRio.Entities.Text text;

        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();

            Node_Scale.SetScale(this, 1);

            Node_Color.SetColor(icon, 1,185/255f, 0);
            text.SetData(controller.counter.values.score.best);
            Node_Color.SetColor(text, 1f, 185 / 255f, 0);

            // The pulse is only decided here, so a later change to the update flag has no effect
            // until the display is created again.
            if (controller.counter.values.score.update)
            {
                Sequence
                (
                    Tweener_Scale.Scale(this, 0.3f, 1.1f).SetEase(Ease.InOutSine),
                    Tweener_Scale.Scale(this, 0.3f, 1f).SetEase(Ease.InOutSine),

                    Tweener_Misc.Loops(this)
                );

                icon.Sequence
                (
                    Tweener_Color.Color(icon, 0.3f, 1, 1, 1, 1f).SetEase(Ease.InOutSine),
                    Tweener_Color.Color(icon, 0.3f,1, 185 / 255f, 0).SetEase(Ease.InOutSine),

                    Tweener_Misc.Loops(icon)
                );

                text.Sequence
                (
                    Tweener_Color.Color(text, 0.3f, 1, 1, 1, 1f).SetEase(Ease.InOutSine),
                    Tweener_Color.Color(text, 0.3f,1, 185 / 255f, 0).SetEase(Ease.InOutSine),

                    Tweener_Misc.Loops(text)
                );
            }
        }

        public void UpdateData()
        {
            // Only refreshes the number; it neither starts nor stops the pulse.
            text.SetData(controller.counter.values.score.best);
        }
        #endregion

        #region Custom Events

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        #endregion
    }
}
