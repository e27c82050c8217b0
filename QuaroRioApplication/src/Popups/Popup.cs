/*
 * Gives application popups a Controller reference and default CustomShow and CustomHide overrides
 * that return false, which Pause and Process override.
 */
namespace QuaroRio.Application.Popups
{
    using UnityEngine;

    public class Popup : QuaroRio.Popups.Popup
    {
        [Header("Popup references")]
        public Controller controller;

        public Popup() : base()
        {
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
