/*
 * Shows how many stages remain, as StageCountMax minus the counter's stage counter. UpdateItem
 * creates the display and its text, writes the remainder, and bounces the text to 1.5 scale and
 * back.
 */
namespace QuaroRio.Application.Misc
{
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using Application.Entities;
    

    public class DisplaySkinElementState : QuaroRio.Application.Entities.Entity
    {
        #region Custom Variables
        
        [Header("DisplaySkinElementState references")]
        public QuaroRio.Entities.Text text;
        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();

        }

        #endregion

        #region Custom Events

        protected override void OnDestroy()
        {
            base.OnDestroy();
  
        }

        public virtual void UpdateItem(Item item)
        {
            Create();

            text.Create();
            // With StageCountMax 5 and a stage counter of 2, the text reads 3.
            text.SetData(controller.counter.StageCountMax - controller.counter.values.stageCounter);

            // The 0.6 second bounce gets a loop count of 2, unlike the displays that loop without
            // a count.
            text.Sequence(
                Tweener_Scale.Scale(text,0.3f, 1.5f).SetEase(Ease.InOutSine),
                Tweener_Scale.Scale(text,0.3f, 1f).SetEase(Ease.InOutSine),

                Tweener_Misc.Loops(text, 2)
            );
        }
        #endregion
    }
}
