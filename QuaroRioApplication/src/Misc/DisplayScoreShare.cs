/*
 * Declares an icon and a text reference that nothing in this class reads. Its create, destroy and
 * per-frame overrides only forward to the base entity.
 */
namespace QuaroRio.Application.Misc
{
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using Application.Entities;


    public class DisplayScoreShare : QuaroRio.Application.Entities.Entity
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
        }

        #endregion
    }
}
