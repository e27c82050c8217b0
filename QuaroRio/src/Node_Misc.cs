/*
 * Extensions that reparent a node and change what picture it shows. A texture loaded from
 * Resources goes onto a MeshRenderer's material or a RawImage, while a sprite is only stored in
 * the node's sprite field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuaroRio
{
	public static class Node_Misc
	{
		/// <summary>
		/// A null parent moves the node to the scene root.
		/// </summary>
		public static void SetParent(this Node node, Node parent, bool worldPositionStays = true)
		{
			node.transform.SetParent(parent == null ? null : parent.transform, worldPositionStays);
		}
		/// <summary>
		/// Shows the texture at resourcePath on the node's MeshRenderer, else on its RawImage.
		/// </summary>
		public static void SetTexture(this Node node, string resourcePath)
		{
			MeshRenderer meshRenderer = node.GetComponents().meshRenderer;
			// When a node has both a MeshRenderer and a RawImage, the renderer takes the texture;
			// with neither, nothing changes.
			if (meshRenderer != null)
			{
				SetTexture(meshRenderer, resourcePath);
			}
			else if (node.GetComponent<RawImage>() != null)
			{
				node.GetComponent<RawImage>().texture = Resources.Load<Texture>(resourcePath);
			}
		}
		public static void SetTexture(MeshRenderer meshRenderer, string resourcePath)
		{
			// Reading material gives this renderer its own material instance, so other renderers
			// sharing the asset keep their texture.
			meshRenderer.material.mainTexture = Resources.Load<Texture>(resourcePath);
		}
		public static void SetTexture(MeshRenderer meshRenderer, string property, string resourcePath)
		{
			meshRenderer.material.SetTexture(property, Resources.Load<Texture>(resourcePath));
		}
		public static void SetSprite(this Node node, Sprite sprite)
		{
			node.sprite = sprite;
		}
		public static void SetSprite(this Node node, string resourceName)
		{
			SetSprite(node, Resources.Load<Sprite>(resourceName));
		}
		/// <summary>
		/// Does exactly what SetSprite does.
		/// </summary>
		public static void ChangeSprite(this Node node, Sprite sprite)
		{
			SetSprite(node, sprite);
		}
	}
}
