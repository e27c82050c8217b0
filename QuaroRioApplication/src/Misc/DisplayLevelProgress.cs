/*
 * Shows the level progress bar: a label at each end, a fill node and a decoration that slides
 * along with the fill. The bar starts at scale zero. Show grows and fades it in over 0.2 seconds,
 * and Hide shrinks and fades it out over the same time. Each OnUpdateProgress call reads the
 * shared level counter and sets the label font size from the level's size. It then tweens the fill
 * and the decoration to the counter's progress, or snaps both to zero when the level has no
 * progress maximum.
 */
namespace QuaroRio.Application.Misc
{
    using System;
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using Application.Entities;

    public class DisplayLevelProgress : QuaroRio.Application.Entities.Entity
    {
        #region Custom Variables

        [Header("DisplayScore references")]
        public Node progress;
        public Node decoration;

        /// <summary>
        /// Labels and backgrounds for the two ends of the bar. begin shows the level after the
        /// stored one, and end shows the level after that.
        /// </summary>
        public Point begin;
        public Point end;

        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();

            // The bar starts at scale zero, so it stays invisible until Show grows it.
            Node_Scale.SetScale(this,0);
        }

        #endregion

        #region Custom Events

        public virtual void Show()
        {
            Spawn
            (
                Sequence(Tweener_Scale.Scale(this, 0.2f, 1.0f)),
                Sequence(Tweener_Color.Fade(this, 0.2f, 1.0f))
            );
        }

        public virtual void Hide()
        {
            Spawn
            (
                Sequence(Tweener_Scale.Scale(this, 0.2f, 0)),
                Sequence(Tweener_Color.Fade(this, 0.2f, 0))    
            );
        }

        public void OnUpdateProgress()
        {
            SetFontSize();

            // The stored level is offset for display, so a stored 0 shows 1 on begin and 2 on end.
            begin.text.SetData(controller.counter.values.level + 1);
            end.text.SetData(controller.counter.values.level + 2);

            // A maximum of zero gives nothing to measure against, so the fill and decoration are
            // reset to zero instead of tweened.
            if (controller.counter.values.levelProgress.max > 0)
            {
                Sequence(
                    Tweener_Progress.Progress(progress, 0.2f, controller.counter.GetLevelProgress())
                );
                
                // The decoration's x position is the progress fraction times 600, so a progress of
                // 0.5 moves it to x = 300.
                Sequence(
                    Tweener_Move.Move(decoration, 0.2f, controller.counter.GetLevelProgress() * 600f)
                );
            }
            else
            {
                Node_Progress.SetProgress(progress, 0);
                Node_Position.SetPositionX(decoration, 0);
            }
        }

        private void SetFontSize()
        {
            // Shrinks the font as the level grows so both labels fit. Below 100 it stays 60, 100
            // to 999 gives 50, 1000 to 9999 gives 40, and 10000 or more gives 30. The checks run
            // in rising order, so the last match wins.
            var level = controller.counter.values.level;

            var fontSize = 60f;

            if (level >= 100)
            {
                fontSize = 50f;
            }
            
            if (level >= 1000)
            {
                fontSize = 40f;
            }

            if (level >= 10000)
            {
                fontSize = 30f;
            }

            begin.text.GetComponent<TMPro.TextMeshProUGUI>().fontSize = fontSize;
            end.text.GetComponent<TMPro.TextMeshProUGUI>().fontSize = fontSize;
        }
        
        #endregion

        #region Custom Events

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        #endregion

        #region Custom Classes

        [Serializable]
        public struct Point
        {
            public QuaroRio.Entities.Text text;
            public Node background;
         }
        
        #endregion
    }
}
