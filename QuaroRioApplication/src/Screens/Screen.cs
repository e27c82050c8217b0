/*
 * Application base screen that adds a controller reference and an empty Texts struct, with custom
 * show and hide returning false.
 */
using UnityEngine;
using QuaroRio.Entities;

namespace QuaroRio.Application.Screens
{
    public class Screen : QuaroRio.Screens.Screen
    {
        [Header("Screen references")]
        public Controller controller;

        [System.Serializable]
        public struct Texts { }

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
