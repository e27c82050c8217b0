/*
 * Entity that holds references to a currency icon node and a text. Its create and destroy hooks
 * add nothing to the base Entity behaviour, so it never fills either reference itself.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QuaroRio.Application.Misc
{   
    using Math = QuaroRio.Core.Math;

    using Entity = QuaroRio.Application.Entities.Entity;
    using Text = QuaroRio.Entities.Text;

    using UI = UnityEngine.UI;

    public class DisplayCurrency : Entity
    {
        [Header("DisplayCurrency references")]
        public Node icon;
        public Text text;
        #region [Main]
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
    }
}
