/*
 * Shows progress toward the current mission as a fill bar and a count-of-total text. On creation
 * the fill is set to start divided by complete, and the text to start of complete. After a
 * half-second delay, the fill tweens and the text counts over one second. Normally both rise to
 * start plus current. When the mission is flagged reset, both fall to zero instead.
 */
namespace QuaroRio.Application.Misc
{
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using Application.Entities;

    public class DisplayMissionsProgress : QuaroRio.Application.Entities.Entity
    {
        #region Custom Variables

        [Header("DisplayMissionsProgress references")]
        public QuaroRio.Entities.Text text;

        public Node background;
        public Node foreground;

        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();

            
            // The values are cast to double so the ratio keeps its fraction: with start 3 and
            // complete 10, the bar begins at 0.3.
            var start    = (double)controller.controllers.mission.GetCurrentMission().values.start;
            var complete = (double)controller.controllers.mission.GetCurrentMission().values.complete;

            var current = start / complete;
            
            Node_Progress.SetProgress(foreground, current);

            double startd   = controller.controllers.mission.GetCurrentMission().values.start;
            // The target is start plus current. With start 3, current 2 and complete 10, the bar
            // tweens from 0.3 to 0.5 and the text counts from 3 to 5.
            double currentd = controller.controllers.mission.GetCurrentMission().values.start + controller.controllers.mission.GetCurrentMission().values.current;
            double completed = controller.controllers.mission.GetCurrentMission().values.complete;
            
            if (!controller.controllers.mission.GetCurrentMission().reset)
            {
                // Two parallel sequences share the same 0.5 second delay. One tweens the fill for
                // one second, and the other starts a one-second DOTween counter at the same
                // moment, so the bar and the number move together.
                foreground.Spawn
                    (
                        foreground.Sequence(
                            Tweener_Delay.Delay(foreground, 0.5f),
                            Tweener_Progress.Progress(foreground, 1, currentd / completed).
                                SetEase(Ease.InOutSine)
                        ),


                        foreground.Sequence(
                            Tweener_Delay.Delay(foreground, 0.5f),
                            Tweener_Misc.Finish(
                                foreground, () =>
                                {
                                    DOTween.To(
                                        (res) =>
                                        {
                                            // The counter's float value is truncated to int on
                                            // each update, so the text only shows whole numbers.
                                            text.SetData((int)res, (int)completed);
                                        }, (float)startd, (float)currentd, 1).
                                        SetEase(Ease.InOutSine);
                                }
                                )));
            }
            else
            {
                // A reset mission drains the bar to zero and counts the text down from start to
                // zero.
                foreground.Spawn
                (
                        foreground.Sequence(
                        Tweener_Delay.Delay(foreground, 0.5f),
                        Tweener_Progress.Progress(foreground, 1,0).
                            SetEase(Ease.InOutSine)
                        ),


                        foreground.Sequence(
                        Tweener_Delay.Delay(foreground, 0.5f),
                        Tweener_Misc.Finish(
                        foreground, () =>
                        {
                            DOTween.To(
                            (res) =>
                            {
                                text.SetData((int)res, controller.controllers.mission.GetCurrentMission().values.complete);
                            }, (float)startd, 0, 1).
                                SetEase(Ease.InOutSine);
                        }
                        )));
            }
            
            // The text is set right away, before the delayed tweens begin, so it shows start of
            // complete during the half-second wait.
            text.SetData(controller.controllers.mission.GetCurrentMission().values.start, controller.controllers.mission.GetCurrentMission().values.complete);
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
