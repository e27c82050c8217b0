/*
 * Arch piece of a plate that on start picks up its collider and renderer, set to receive shadows
 * but not cast them, and on each create or Reset re-enables colliders and destroys attached
 * CharacterDecoration1 objects. UpdateTexture loads a texture by skin and plate index from the
 * Platform resources, or a shared one with the scheme's collision emission colour for arches
 * tagged Fail.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio.Application.Entities{
	public class Arch : Node{
		public Plate plate;
		public MeshCollider meshCollider;
		public MeshRenderer meshRenderer;

		public int brokeIndex;

		[HideInInspector]
		public List<CharacterDecoration1> listCD = new List<CharacterDecoration1> ();

		protected override void OnStart(){
			base.OnStart();

			if(GetComponent<MeshCollider>()) 
				meshCollider = GetComponent<MeshCollider>();

			if(GetComponents().meshRenderer != null){
				meshRenderer = GetComponents().meshRenderer;
				meshRenderer.receiveShadows = true;
				meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			}

			if(meshRenderer){
				meshRenderer.receiveShadows = true;
				meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			}
		}

		protected override void OnCreate(){
			base.OnCreate();

			EnableColliders();
			DestroyDecoration();
		}

		private void UpdateColor(Color color){
		}

		protected override void OnDestroy(){
			base.OnDestroy();
		}

		public void DestroyDecoration(){
			// Each decoration is unparented before it is destroyed, and the list is emptied
			// afterwards so later calls start fresh.
			foreach (CharacterDecoration1 cd in listCD){
				cd.StopTweens(false);
				Node_Misc.SetParent(cd, null, false);
				cd.Destroy(true);
			}

			listCD.Clear(); 
		}

		public void Reset(){
			EnableColliders();

			// A Fail arch sitting below zero is put back at a height of -0.4.
			if(CompareTag("Fail") && Node_Position.GetPositionY(this) < 0){
				Node_Position.SetPositionY(this, -0.4f);
			}

			DestroyDecoration();
			UpdateTexture();
		}

		public virtual void EnableColliders(){
			if(meshRenderer){
				meshCollider.enabled = true;
			}
		}

		public virtual void DisableColliders(){
			if(meshRenderer){
				meshCollider.enabled = false;
			}
		}

		public virtual void UpdateTexture(){
			// The path is built from the skin index and the current plate index under the Platform
			// folder.
			string resourcePath = "Platform/" + plate.controller.environment.index.skin + "/" + plate.controller.environment.GetCurrentPlateIndex();

			if(CompareTag("Fail")){
				resourcePath = "Platform/" + plate.controller.environment.index.skin + "/100";

				if(meshRenderer)
					meshRenderer.material.SetColor("_EmissionColor", plate.controller.environment.GetScheme().collision);
			}

			if(meshRenderer){
				Node_Misc.SetTexture(meshRenderer, resourcePath);
				Node_Misc.SetTexture(meshRenderer, "_EmissionMap", resourcePath);
			}
		}
	}
}
