/*
 * On OnBroken, colors the splash and drop systems with the environment scheme's effect color,
 * rescales the drop's gravity and plays the drop; Destroy(true) follows when the particle system
 * stops. OnStart has to run first to save the drop's own gravity modifier.
 */
using UnityEngine;
 
namespace QuaroRio.Application.Entities {
    public class CharacterDecoration3 : Element { 
#pragma warning disable 0649
        [Header("CharacterDecoration3 references")]
        public ParticleSystem splash;
        public ParticleSystem drop;
        private ParticleSystem.MinMaxCurve minMaxCurve;
#pragma warning restore 0649

        protected override void OnStart() {
            base.OnStart();

            // The saved curve is the base for every rescale in OnBroken, so repeated calls don't
            // multiply the factor onto itself.
            ParticleSystem.MainModule main = drop.main;
            minMaxCurve = main.gravityModifier;
        }

        protected override void OnCreate() {
            base.OnCreate();

            ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>(); 
         }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        /// <summary>
        /// Empty, so a call to UpdateColor does nothing here; color is set only in OnBroken.
        /// </summary>
        protected override void UpdateColor() {
        }

        public void OnBroken() {
            Color color = controller.environment.GetScheme().effect;

            ParticleSystem.MainModule mainFirst = splash.main;
            mainFirst.startColor = color;

            ParticleSystem.MainModule mainSecond = drop.main;
            mainSecond.startColor = color;

            float scale = -9.8f / Physics.gravity.y;
            mainSecond.gravityModifier = new ParticleSystem.MinMaxCurve(minMaxCurve.constantMin * scale, minMaxCurve.constantMax * scale);

            drop.Play();
        }

        protected void OnParticleSystemStopped() {
            Destroy(true);
        }
    }
}
