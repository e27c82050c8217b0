/*
 * An entity holding a list of sprites. SetSprite hands the entry chosen by sprites.Random() to
 * Node_Misc.SetSprite for this entity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio.Application.Entities
{
    public class WheelParticle : Entity
    {
        [Header("WheelParticle sprites")]
        public List<Sprite> sprites;
        public WheelParticle() { }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public virtual void SetSprite()
        {
            Node_Misc.SetSprite(this, sprites.Random());
        }

    }
}
