/*
 * Ball element tied to a character, with SetEndCollider switching its collider.
 */
using UnityEngine;
using DG.Tweening;

namespace QuaroRio.Application.Entities{
	public class Ball : Element{
		public Character character;
		public Collider collider;

		public void SetEndCollider(bool enabled){
			collider.enabled = enabled;
		}
	}
}
