/*
 * Broken arch effect that stores each particle system's gravity modifier at start and, in
 * OnBroken, reapplies it scaled to the current direction of Physics.gravity before playing.
 * Fail-tagged pieces get the scheme's collision emission colour, and the entity destroys itself
 * when its particles stop.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities{
	public class ArchBroken : Entity{
		private ParticleSystem particleSystem;
		public Material material;

		ParticleSystem.MinMaxCurve[] particleGravityValue;

		protected override void OnStart(){
			base.OnStart();
			particleSystem = GetComponent<ParticleSystem>();

			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
			
			// Slot 0 holds the root system's gravity and slot i+1 holds that of system i in
			// GetComponentsInChildren, which lists the root first.
			particleGravityValue = new ParticleSystem.MinMaxCurve[particleSystems.Length + 1];
			particleGravityValue[0] = particleSystem.main.gravityModifier;

			for(int i = 0; i < particleSystems.Length; i++){
				particleGravityValue[i + 1] = particleSystems[i].main.gravityModifier;
			}
		}

		protected override void OnCreate(){
			base.OnCreate();
		}

		public void OnBroken(){
			if(particleSystem){
				// Equals 1 for the usual gravity y of -9.8 and -1 when gravity points up, so
				// stored modifiers are mirrored to match.
				float gravityDirection = -9.8f / Physics.gravity.y;
		
				ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();

				// Starts at 1 because entry 0 is the root system, handled below with only its
				// constant.
				for(int i = 1; i < particleSystems.Length; i++){				
					ParticleSystem.MainModule mainModule = particleSystems[i].main;
					mainModule.gravityModifier = new ParticleSystem.MinMaxCurve{
						constant = particleGravityValue[i + 1].constant * gravityDirection,
						constantMin =  particleGravityValue[i + 1].constantMin * gravityDirection,
						constantMax = particleGravityValue[i + 1].constantMax * gravityDirection
					};
				}

				ParticleSystem.MainModule main = particleSystem.main;
				main.gravityModifier = new ParticleSystem.MinMaxCurve{
					constant =  particleGravityValue[0].constant * gravityDirection	
				};
				particleSystem.Play();

				if(CompareTag("Fail")){
					material.SetColor("_EmissionColor", controller.environment.GetScheme().collision);
 				}
			}
		}

		public void SetTexture(Texture texture){
			material.mainTexture = texture;

			if(CompareTag("Fail")){
				material.SetColor("_EmissionColor", controller.environment.GetScheme().collision);
 			}
		}

		/// <summary>
		/// Unity sends this when a particle system whose stop action is Callback finishes.
		/// </summary>
		protected void OnParticleSystemStopped(){
			Destroy(true);
		}
	}
}
