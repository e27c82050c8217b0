/*
 * Shows stored capture frames on the attached RawImage. The index starts at the capture count and
 * steps down by one each frame, then wraps back to the count once it reaches zero.
 */
using QuaroRio;


using UnityEngine;
using UnityEngine.UI;

namespace QuaroRio
{
	//==================================================
	[RequireComponent(typeof(RawImage))]
	public class CapturePreview : MonoBehaviour
	{
		#region Components
		[Header("References")]
		public Capture  capture;
		#endregion


		#region Settings
		[Header("Settings")]
		protected int   index;
		#endregion


		#region Unity functions
		protected virtual void OnEnable()
		{
			Reset();
			Apply();
		}
		protected virtual void OnDisable()
		{
			// Do nothing.
		}
		protected virtual void Update()
		{
			// Scroll storage.
			if(index <= 0)
			{
				// Once the index has counted down to zero, restarting from the count makes the
				// playback loop.
				Reset();
			}

			// Update the texture.
			Apply();
		}
		#endregion


		#region Virtual functions
		protected virtual void Reset()
		{
			index = capture.GetCount();
		}
		protected virtual void Apply()
		{
			// Confirm existence.
			if(capture.GetCount() > 0)
			{
				// Reads the texture at the current index and then decrements it, so each Update
				// shows the next lower frame.
				this.GetComponent<RawImage>().texture = capture.GetTexture(index--);
			}
		}
		#endregion
	}
}
