/*
 * Base class for scene pieces: it gives empty virtual hooks for Unity's collision and trigger
 * messages, plus plate- and character-specific variants and a color refresh, so subclasses
 * override only what they need. Its overrides of OnBecameVisible and OnBecameInvisible have no
 * body, so visibility changes do nothing at this level.
 */
using QuaroRio.Core;
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Element : Entity {
        public Element() {
        }

        protected override void OnCreate() {
            base.OnCreate();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        protected override void OnBecameInvisible() {
        }

        protected override void OnBecameVisible() {
        }

        protected virtual void OnCollisionEnter(Collision collision) {
        }

        protected virtual void OnCollisionExit(Collision collision) {
        }
 
        protected virtual void OnCollisionStay(Collision collision) {
        }
        
        protected virtual void OnTriggerEnter(Collider collider) {
        }

        protected virtual void OnTriggerExit(Collider collider) {
        }
        
        protected virtual void OnTriggerStay(Collider collider) {
        }

        /// <summary>
        /// None of the generic collision or trigger hooks here forward to these plate and character
        /// variants; a subclass that wants them must call them itself.
        /// </summary>
        protected virtual void OnTriggerEnterWithPlate(Collider collider, Plate plate) {
        }

        protected virtual void OnTriggerExitWithPlate(Collider collider, Plate plate) {
        }
        
        protected virtual void OnCollisionStayWithPlate(Collision collision, Plate plate) {
        }
        
        protected virtual void OnCollisionEnterWithCharacter(Collision collision, Character character) {
        }

        protected virtual void OnCollisionEnterWithPlate(Collision collision, Plate plate) {
        }

        protected virtual void OnCollisionExitWithCharacter(Collision collision, Character character) {
        }

        protected virtual void OnCollisionExitWithPlate(Collision collision, Plate plate) {
        }

        /// <summary>
        /// Decoration and CharacterDecoration3 also override this with an empty body.
        /// </summary>
        protected virtual void UpdateColor() {
        }
    }
}
