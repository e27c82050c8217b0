/*
 * Shows the level result. The current score and completion percent, a score display, a close
 * button and two decorations animate in, and decoration2 runs a 4 s progress countdown whose end
 * calls OnClose, so the screen also closes without a tap. OnClose covers the view with the
 * environment foreground and runs Hide. It then clears the foreground, resets counter.nextLevel
 * and the character, sets state GAME and requests FINISH. CustomHide fades everything out and
 * destroys the screen after 0.3 s.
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


	using QuaroRio.Platform.Firebase;

	public class Finish : Screen
	{
		[Serializable]
		public struct Buttons
		{
			public Button close;
		}

		[Header ("Revive references")]
		public Buttons buttons;

		[Serializable]
		public struct Texts
		{
			public Text score;

			public Text complete;

			public Text decoration;
		}

		public Texts texts;

		public DisplayScore score;

		[Serializable]
		public struct Audio
		{
			public AudioSource	revive;
		}

		public Node decoration1;

		public Node decoration2;

		[Header ("Revive audio references")]
		public Audio audio;

		#region Screen implementation

		public override void OnShow()
		{
			base.OnShow();
		}

		public override void OnHide()
		{
			base.OnHide();
			// Besides the base behaviour, the close button is destroyed, so every show must
			// recreate it, which CustomShow does.
			buttons.close.Destroy();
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

			texts.score.Create();

			texts.score.SetData(controller.counter.values.score.current);

			texts.score.SetFade(1.0);
			// Starts at y -300; MoveBy is relative, so the text settles at y -400.
			texts.score.SetPosition(x : 0.0, y: -300.0);

			// 0
			texts.score.Spawn(

				texts.score.Sequence(
					texts.score.Delay(duration:0.0),
					texts.score.MoveBy(duration: 0.6, x:0.0, y: -100.0).SetEase(Ease.OutElastic, 0f, 0.6f)
				)
				
			);

			texts.decoration.Create();

			texts.decoration.SetFade(1);
			texts.decoration.SetScale(0);

			texts.decoration.Spawn(

				texts.decoration.Sequence(
					texts.decoration.Delay(duration:0.7),
					texts.decoration.Scale(duration: 0.6, finalScale: 1).SetEase(Ease.OutElastic, 0f, 0.6f)
				)
				
			);

			texts.complete.Create();

			// The level progress is scaled by 100 and cast to int, which truncates: 0.876 gives
			// 87.6 and displays 87.
			float percent = 100.0f * controller.counter.GetLevelProgress();
			texts.complete.SetData((int)percent);

			// 1
			score.Create();

			score.SetFade				(0.0);
			score.SetPosition			(x : 0.0, y : -700.0);

			score.Spawn(

				score.Sequence(

					score.Delay(duration : 0.5),
					score.MoveBy(

						duration : 0.6, x : 0.0, y : 100.0

					).SetEase(Ease.OutElastic, 0f, 0.6f)
				),
				score.Sequence(

					score.Delay(duration : 0.5),
					score.Fade(duration : 0.6, finalFade : 1.0).SetEase(Ease.OutElastic, 0f, 0.6f)
				)

			);

			// UpdateData runs after the entrance is set up, so the display is filled while still
			// at fade 0 behind its 0.5 s delay.
			score.UpdateData();

			// 2
			buttons.close.Create();

			buttons.close.SetFade				(0.0);
			buttons.close.SetPosition			(x : 0.0, y : 600.0);
			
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

			decoration1.Create();

			decoration1.SetFade(0);
			decoration1.SetRotation(0);

			// LoopType.Incremental adds another 10 degrees each 1 s loop instead of restarting at
			// 0, so decoration1 turns continuously at fade 0.3.
			decoration1.Spawn(

				decoration1.Sequence(
					decoration1.Delay(duration: 0.5),
					decoration1.Fade(duration: 0.6, finalFade: 0.3).SetEase(Ease.OutElastic, 0f, 0.6f)
				),
				decoration1.Sequence(
					
					decoration1.RotateBy(duration: 1.0, x : 0.0, y : 0.0, z : 10.0D),
					decoration1.Loops(loop : LoopType.Incremental)
				)
			);

			decoration2.Create();

			decoration2.SetFade(0);
			// Progress starts full at 1 and drains to 0 over 4 s after the 0.6 s fade-in; the
			// Finish then calls OnClose, about 4.6 s after show.
			decoration2.SetProgress(1);

			decoration2.Spawn(

				decoration2.Sequence(
					decoration2.Fade(duration: 0.6, finalFade: 1.0).SetEase(Ease.OutElastic, 0f, 0.6f),
					decoration2.Progress(duration: 4.0, finalProgress: 0),
					decoration2.Finish(ended: () => 
					{
						OnClose();
					})
				)
			);
			#endregion
			return true;
		}

		public override bool CustomHide()
		{
			#region C
			texts.decoration.StopTweens();
			texts.decoration.Sequence(
					
				texts.decoration.Fade(duration : 0.2, finalFade : 0.0)

			);

			decoration1.StopTweens();
			decoration1.Sequence(
					
				decoration1.Fade(duration : 0.2, finalFade : 0.0)

			);

			// StopTweens ends the running countdown sequence before this fade replaces it.
			decoration2.StopTweens();
			decoration2.Sequence(
					
				decoration2.Fade(duration : 0.2, finalFade : 0.0)

			);

			buttons.close.SetInteractions(false);
			buttons.close.StopTweens();
			buttons.close.Spawn(

				buttons.close.Sequence(

					buttons.close.Delay(duration : 0.0),
					buttons.close.MoveBy(duration : 0.2, x : 0.0, y : -100.0).SetEase(Ease.InElastic, 0f, 0.6f)

				),
				buttons.close.Sequence(

					buttons.close.Delay(duration : 0.0),

					buttons.close.Fade(duration : 0.2, finalFade : 0.0).SetEase(Ease.InElastic, 0f, 0.6f)

				)

			);
			Sound.Stop(audio.revive);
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

		public virtual void OnClose()
		{			
			// The foreground is created and its tweens stopped first, so a fade left from an
			// earlier transition cannot override this 0.2 s fade to opaque.
			controller.environment.foreground.Create();
			controller.environment.foreground.StopTweens();
			controller.environment.foreground.Sequence(
					
				controller
					.environment
					.foreground
					.Fade(duration : 0.2, finalFade : 1.0),

				controller.environment.foreground.Finish(ended : () => 
				{
					// Hide runs only once the foreground is opaque, so the screen swap happens
					// behind the cover, which then fades out over 0.2 s and is destroyed.
					Hide(hide : () => 
					{
					controller.environment.foreground.Sequence(
					
						controller
							.environment
							.foreground
							.Fade(duration : 0.2, finalFade : 0.0),

						controller.environment.foreground.Finish(ended : () => 
						{
							controller.environment.foreground.Destroy();
						})

					);
						// State is assigned GAME directly before ChangeState requests FINISH.
						// Clearing nextLevel makes the next Game.CustomShow take its full menu
						// path.
						controller.state = Controller.State.GAME;
						controller.counter.nextLevel = false;
						controller.character.Destroy();
						controller.ChangeState(state: Controller.State.FINISH);

					});
				})
			);
		}
	}
}
