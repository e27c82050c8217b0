/*
 * On creation, moves itself under the environment's parent and spawns its element, placing that
 * copy at x and z zero and a small random height.
 */
using QuaroRio.Core;
using UnityEngine;
 
namespace QuaroRio.Application.Entities {
    public class Decoration : Element {
#pragma warning disable 0649
        [Header("Decoration references")]
        public Node element;
#pragma warning restore 0649

        protected override void OnCreate() {
            base.OnCreate();

            Node_Misc.SetParent(this, controller.environment.parent, false);

            // The height's upper bound is Math.Random(0.05, 0.07) when Math.Probably(20) holds,
            // otherwise 0.02.
            Node_Position.SetPosition(element.Create(true), 0, Math.Random(-0.01, Math.Probably(20) ? Math.Random(0.05, 0.07) : 0.02), 0);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        protected override void UpdateColor() {
        }
    }
}
