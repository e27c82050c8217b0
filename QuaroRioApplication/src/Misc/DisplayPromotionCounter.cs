/*
 * Counts down the time left in a promotion as hours, minutes and seconds, and closes the promotion
 * screen when the time runs out. The deadline is 24 hours after the value stored under
 * promotion.time. On every frame the text is refreshed and the deadline is compared with the
 * current time.
 */
namespace QuaroRio.Application.Misc
{
    using Entities;
    using QuaroRio.Entities;
    using UnityEngine;

    public class DisplayPromotionCounter : QuaroRio.Application.Entities.Entity
    {
        #region Custom Variables

        [Header("DisplayPromotionCounter references")]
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

        protected override void Update()
        {
            base.Update();
            text.SetData
            (
                Times.Decorate(Times.HoursLeft(GetTime())),
                Times.Decorate(Times.MinutesLeft(GetTime())),
                Times.Decorate(Times.SecondsLeft(GetTime()))
            );

            // The check runs every frame, so OnClose is called on any frame where the deadline has
            // been reached or has passed.
            if (GetTime()-Times.Now() <= 0)
            {
                controller.screens.promotion.OnClose();
            }
        }
        
        #endregion

        #region Custom Logic

        public virtual int GetTime()
        {
            // The stored value is added to Times.Hours(24) and compared with Times.Now, so it is
            // read in the same units as the current time, as the promotion's start.
            return Storage.GetInt("promotion.time") + Times.Hours(24);
        }
        
        #endregion
    }
}
