/*
 * Declares a screen whose show and hide hooks only call the base class and whose custom show and
 * hide both return false.
 */
using UnityEngine;
using QuaroRio.Entities;
using QuaroRio.Platform;

namespace QuaroRio.Application.Screens
{
    public partial class Rent : Screen
    {
        [Header("Rent references")]
        public Buttons buttons;
        public Texts texts;

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override bool CustomShow()
        {
            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }
    }
}
