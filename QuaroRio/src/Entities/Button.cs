using UnityEngine;
using UnityEngine.EventSystems;

namespace QuaroRio.Entities
{
	/**
	 *  \brief Button: a node that runs its action when clicked while interactable.
	 */
	public class Button : QuaroRio.Node, IPointerClickHandler
	{
		public Action action = new Action();
		/// <summary>
		/// The default click sound.
		/// </summary>
		public AudioSource click;
		private bool interactable = true;

		public void SetInteractions(bool interactable)
		{
			this.interactable = interactable;
		}
		public bool IsInteractable()
		{
			return interactable;
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (interactable == false) return;
			OnPointerClick();
			OnPointerClickAudio();
			action.Invoke();
		}
		protected virtual void OnPointerClick() { }
		protected virtual void OnPointerClickAudio()
		{
			QuaroRio.Audio.Sound.Play(click);
		}
	}
}
