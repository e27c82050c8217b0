/*
 * Plays a two-part splash tinted with the environment scheme's effect color, then hands the object
 * to the inherited Destroy(true) once its particle system stops. OnStart must run before OnSplash,
 * because it saves the second system's gravity modifier that OnSplash rescales.
 */
using UnityEngine;
 
namespace QuaroRio.Application.Entities {
    public class CharacterDecoration1 : Element { 
#pragma warning disable 0649
        public ParticleSystem particleSystem;
        public ParticleSystem particleSystem2;
        private ParticleSystem.MinMaxCurve minMaxCurve;
#pragma warning restore 0649

        protected override void OnStart() {
            base.OnStart();

            ParticleSystem.MainModule main = particleSystem2.main;
            minMaxCurve = main.gravityModifier;
        }

        protected override void OnCreate() {
            base.OnCreate();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        public void OnSplash() {
            if (particleSystem) {
                Color color = controller.environment.GetScheme().effect;

                ParticleSystem.MainModule mainFirst = particleSystem.main;
                mainFirst.startColor = color;

                ParticleSystem.MainModule mainSecond = particleSystem2.main;
                mainSecond.startColor = color;

                // The second system then falls as if gravity were -9.8 whatever the scene gravity;
                // with Physics.gravity.y at -19.6, scale is 0.5 and the saved modifier is halved,
                // always from the saved value, so repeats don't compound.
                float scale = -9.8f / Physics.gravity.y;
                mainSecond.gravityModifier = new ParticleSystem.MinMaxCurve(minMaxCurve.constantMin * scale, minMaxCurve.constantMax * scale);

                particleSystem.Play();
            }
        }

        protected void OnParticleSystemStopped() {
            Destroy(true);
        }
    }
}
