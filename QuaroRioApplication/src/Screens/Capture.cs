/*
 * Plays the capture moment: CustomShow dims the shared environment background, flashes a
 * full-screen overlay, plays the capture sound and drops the captured element and two buttons into
 * place. The action button opens a share popup. On success it awards a 150 promotion and moves the
 * controller to FINISH. The close button runs Hide and then requests FINISH. CustomHide moves the
 * element onto the environment background, where it shrinks aside and keeps pulsing, slides the
 * buttons out and destroys the screen after 0.3 s.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using DG.Tweening;

namespace QuaroRio.Application.Screens
{
	using Audio;
	using QuaroRio.Entities;

	using QuaroRio.Application.Misc;

	
	public class Capture : Screen
	{
		[Serializable]
		public struct Buttons
		{
			public Button action;

			public Button close;
		}

		[Header ("Capture references")]
		public Buttons buttons;

		public Texts texts;

		[Serializable]
		public struct Audio
		{
			public AudioSource	capture;
		}

		[Header ("Capture references")]
		public Node element;

		public Node background;

		public Node decoration1;

		public Node decoration2;

		[Header ("Capture audio references")]
		public Audio audio;

		#region Screen implementation

		public override void OnShow()
		{
			base.OnShow();
		}

		public override void OnHide()
		{
			base.OnHide();
		}

		public override bool CustomShow()
		{
			#region C
			controller.environment.background.Sequence(

				// 0
				controller.environment.background.Fade(duration: 0.25, finalFade: 0.8)
				
			);

			Create();
			OnShow();
			
			background.Create();

			// The overlay starts fully opaque and, after a 0.05 s hold, fades to 0 over 0.3 s,
			// which gives the flash; it is gone 0.35 s after show.
			background.SetFade(1);
			background.Sequence(

				// 0
				background.Delay					(duration : 0.05),
				background.Fade						(duration : 0.3,	finalFade : 0.0)

			);

			Sound.Play(audio.capture);

			element.Create 	();
			element.SetParent(this);
			element.SetScale			(1.0);

			element.SetFade				(0.0);
			// The element starts at y 400 and the absolute Move takes it to y 200. Fade and Rotate
			// run in their own sequences with the same 0.6 s and OutElastic ease, so it settles
			// tilted 4 degrees about z.
			element.SetPosition			(x : 0.0, y : 400.0);
			element.SetRotation			(0.0);

			// 0
			element.Spawn(

				element.Sequence(

					element.Move(duration

					: 0.6, delay : 0.0, x : 0.0, y : 200.0).SetEase(Ease.OutElastic, 0f, 0.6f)
				),
				element.Sequence(

					element.Fade(duration : 0.6, finalFade : 1.0).SetEase(Ease.OutElastic, 0f, 0.6f)

				),
				element.Sequence(

					element.Rotate(duration : 0.6, x : 0.0, y : 0.0, z : 4.0).SetEase(Ease.OutElastic, 0f, 0.6f)

				)

			);

			// 1
			buttons.action.Create();

			buttons.action.SetFade				(0.0);
			buttons.action.SetPosition			(x : 0.0, y : 350.0);
			
			buttons.action.SetInteractions(true);

			buttons.action.Spawn(

				buttons.action.Sequence(

					buttons.action.MoveBy(

						duration : 0.6, x : 0.0, y : 200.0

					).SetEase(Ease.OutElastic, 0f, 0.6f)
				),
				buttons.action.Sequence(

					buttons.action.Fade(duration : 0.6, finalFade : 1.0).SetEase(Ease.OutElastic, 0f, 0.6f)
				)

			);

			// 2
			buttons.close.Create();

			buttons.close.SetFade				(0.0);
			buttons.close.SetPosition			(x : 0.0, y : 400.0);
			
			// Close stays non-interactive until its Finish callback, about 1.1 s in (0.5 s delay
			// plus 0.6 s fade), so an early tap cannot start Hide while the entrance still plays.
			buttons.close.SetInteractions(false);

			buttons.close.Spawn(

				buttons.close.Sequence(
					
					buttons.close.Delay(duration : 0.5),
					buttons.close.Fade(duration : 0.6, finalFade : 1.0).SetEase(Ease.OutElastic, 0f, 0.6f)
					, 
					buttons.close.Finish(ended : () => {

						buttons.close.SetInteractions(true);

					})
				)

			);

			#endregion
			return true;
		}

		public override bool CustomHide()
		{
			#region C
			// Re-parenting comes before the tweens so the element is no longer under this screen
			// when the delayed Destroy runs; it moves to (-220, 10) in 0.4 s while the second
			// sequence shrinks it to 0.15.
			element.SetParent(controller.environment.background);
			element.Spawn(

				element.Sequence	(
					element.Move(duration: 0.4, delay: 0.0, x: -220.0, y: 10.0).SetEase(Ease.InElastic, 0f, 0.6f),
					element.Finish	(ended : () =>
					{
						// After the move, Loops repeats a six-step pulse between scales 0.18 and
						// 0.15 at 0.3 s per step, so one cycle lasts 1.8 s.
						element.Spawn
						(
							element.Sequence	(element.Scale(duration : 0.3, finalScale : 0.18).SetEase(Ease.InOutSine),
												element.Scale(duration : 0.3, finalScale : 0.15).SetEase(Ease.InOutSine),
												element.Scale(duration : 0.3, finalScale : 0.18).SetEase(Ease.InOutSine),
												element.Scale(duration : 0.3, finalScale : 0.15).SetEase(Ease.InOutSine),
												element.Scale(duration : 0.3, finalScale : 0.18).SetEase(Ease.InOutSine),
												element.Scale(duration : 0.3, finalScale : 0.15).SetEase(Ease.InOutSine),
												element.Loops()
							)
						);
					})
				),

				element.Sequence(

					element.Scale(duration : 0.4, finalScale : 0.15).SetEase(Ease.InElastic, 0f, 0.6f)

				)
			);
			// Interactions go off before StopTweens so a tap during the exit cannot fire OnClose
			// again, and stopping the tweens keeps a late entrance fade or Finish callback from
			// fighting the exit.
			buttons.close.SetInteractions(false);
			buttons.close.StopTweens();
			buttons.close.Spawn(

				buttons.close.Sequence(

					buttons.close.MoveBy(duration : 0.2, x : 0.0, y : -100.0).SetEase(Ease.InElastic, 0f, 0.6f)

				),
				buttons.close.Sequence(

					buttons.close.Fade(duration : 0.2, finalFade : 0.0).SetEase(Ease.InElastic, 0f, 0.6f)

				)

			);

			buttons.action.SetInteractions(false);
			buttons.action.StopTweens();
			// The action button leaves 0.1 s after close, so both exits end at 0.3 s, the moment
			// the screen delay below calls Destroy.
			buttons.action.Spawn(

				buttons.action.Sequence(
					buttons.action.Delay(duration : 0.1),
					buttons.action.MoveBy(duration : 0.2, x : 0.0, y : -100.0).SetEase(Ease.InElastic, 0f, 0.6f)

				),
				buttons.action.Sequence(

					buttons.action.Delay(duration : 0.1),
					buttons.action.Fade(duration : 0.2, finalFade : 0.0).SetEase(Ease.InElastic, 0f, 0.6f)

				)

			);

			this.Sequence(

				// 0
				this.Delay(duration: 0.3),
				this.Finish(ended: () =>
				{
					Destroy();
					OnHide();
				})

			);
			#endregion
			return true;
		}

		#endregion

		public virtual void OnAction()
		{
			controller.popups.process.Show(QuaroRio.Application.Popups.Process.Type.SHARE, 
			resultCallback: (state) => 
			{
				if(state)
				{
					// On success the buttons are locked and the screen is torn down directly with
					// OnHide and Destroy, without the exit tweens CustomHide plays, before the
					// controller goes to FINISH.
					controller.popups.currency.promotion.Show(150);
					buttons.action.SetInteractions(false);
					buttons.close.SetInteractions(false);
					OnHide();
					Destroy();
					controller.ChangeState(state: Controller.State.FINISH);
				}
				else
				{
					// Shake of +10, -20, +20, -10 on x, 0.1 s each: the offsets sum to 0, so the
					// button ends where it started after 0.4 s.
					buttons.action.Sequence(
						buttons.action.MoveBy(duration: 0.1f, 	x : 10.0, y : 0.0).SetEase(Ease.InSine),
						buttons.action.MoveBy(duration: 0.1f, 	x : -20.0, y : 0.0).SetEase(Ease.InSine),
						buttons.action.MoveBy(duration: 0.1f, 	x : 20.0, y : 0.0).SetEase(Ease.InSine),
						buttons.action.MoveBy(duration: 0.1f, 	x : -10.0, y : 0.0).SetEase(Ease.InSine)
					);
				}
			}, nameSkin : string.Empty);
		}

		public virtual void OnClose()
		{
			Hide(hide : () => 
			{
				controller.ChangeState(state: Controller.State.FINISH);
			});
		}
	}
}
