/*
 * Branch element that reparents itself under the environment's parent on each creation and skips
 * the colour update.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities{
	public class Branch : Element{
		protected override void OnCreate(){
			base.OnCreate();

			Node_Misc.SetParent(this, controller.environment.parent, false);
		}

		protected override void OnDestroy(){
			base.OnDestroy();
		}

		protected override void UpdateColor(){}
	}
}
