using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio
{
	/// <summary>
	/// Records the frames of a camera node while enabled: each frame the camera renders into the
	/// next render texture of a list that keeps the last capacity frames. CapturePreview plays them
	/// back.
	/// </summary>
	public class Capture : MonoBehaviour
	{
		#region Components
		[Header("References")]
		public Node node;
		#endregion


		#region Settings
		[Header("Settings")]
		public int capacity = 60;
		protected List<RenderTexture> textures = new List<RenderTexture>();
		#endregion


		#region Unity functions
		protected virtual void LateUpdate()
		{
			// Once full, the oldest texture is reused for the newest frame.
			RenderTexture texture = textures.Count < capacity ? new RenderTexture(Screen.width / 4, Screen.height / 4, 0) : textures[0];
			textures.Remove(texture);
			textures.Add(texture);

			node.SetRenderTexture(texture);
		}
		protected virtual void OnDisable()
		{
			node.SetRenderTexture(null);
		}
		#endregion


		#region Public functions
		public int GetCount()
		{
			return textures.Count;
		}
		/// <summary>
		/// Frames counted back from the newest: index GetCount() is the oldest, 1 the newest.
		/// </summary>
		public RenderTexture GetTexture(int index)
		{
			return textures[textures.Count - index];
		}
		#endregion
	}
}
