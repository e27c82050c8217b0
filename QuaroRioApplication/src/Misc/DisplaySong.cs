/*
 * Shows the title of the current song level. The title is refreshed on creation and on each
 * OnUpdateData call.
 */
namespace QuaroRio.Application.Misc
{
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using Application.Entities;

    public class DisplaySong : QuaroRio.Application.Entities.Entity
    {
        #region Custom Variables
        
        [Header("DisplaySong references")]
        public QuaroRio.Entities.Text text;
        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();
            Node_Scale.SetScale(this, 1);
            OnUpdateData();
        }

        public void OnUpdateData()
        {
            // The environment's indexes are updated on every refresh before the songs controller's
            // current level is read and its title written to the text.
            controller.environment.UpdateIndexes();

            var level = controller.controllers.songs.GetCurrentLevel();

            text.SetData(level.title);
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
