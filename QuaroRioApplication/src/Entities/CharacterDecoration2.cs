/*
 * Tints one particle system with the environment scheme's effect color and plays it when OnSplash
 * is called, then hands teardown to the inherited Destroy(true) once the system stops.
 */
using UnityEngine;
 
namespace QuaroRio.Application.Entities {
    public class CharacterDecoration2 : Element {
#pragma warning disable 0649
        public ParticleSystem particleSystem; 
#pragma warning restore 0649
          
        protected override void OnStart() {
            base.OnStart();
        }

        protected override void OnCreate() {
            base.OnCreate();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }
        
        public void OnSplash() {
            Color color = controller.environment.GetScheme().effect;
            // Min and max both read the scheme's effect color, taken afresh on each call.
            ParticleSystem.MinMaxGradient colorOverride = new ParticleSystem.MinMaxGradient() {
                colorMin = controller.environment.GetScheme().effect,
                colorMax = controller.environment.GetScheme().effect,
            };

            ParticleSystem.MainModule main = particleSystem.main;
            main.startColor = colorOverride;
            particleSystem.Play();
        }

        /// <summary>
        /// Unity sends this message when the particle system on this object stops with its stop
        /// action set to callback.
        /// </summary>
        protected void OnParticleSystemStopped() {
            Destroy(true);
        }
    }
}
