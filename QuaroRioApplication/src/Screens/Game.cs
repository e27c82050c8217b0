/*
 * Runs the main play screen. CustomShow uses counter.nextLevel to choose between building the full
 * menu (song banner, score, best, menu, level progress, skin element) and a quick next-level path
 * that only restores score and the skin element. Menu handlers toggle settings and sound, open the
 * store, privacy link and popups for services, restore and ad removal; a failed popup result
 * shakes the pressed button. During play it shows stage-complete text, fades texts on pause and
 * resume and refreshes score data. CustomHide destroys the transient parts and hides the banner
 * ad.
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


	using QuaroRio.Platform;
	using QuaroRio.Platform.Firebase;

	public class Game : Screen
	{
		[Serializable]
		public struct Buttons
		{
			public Button more;

			public Button noads;

			public Button store;

			public Button sound;

			public Button restore;

			public Button services;

			public Button policy;
		}

		[Header ("Game references")]
		public Buttons buttons;

		[Serializable]
		public struct Texts
		{
			public Text score;

			public Text best;

			public Text levelFrom;

			public Text levelTo;

			public Text passed;

			public Text guide;
		}

		public Texts texts;

		public Node mainMenu;

		public DisplaySong displaySong;

		public DisplaySkinElement skinElement;

		public Node backGround;

		[Header ("Game settings")]
		[Range(0,10)] public int counterApplication;

		[HideInInspector] public int counterApplicationElapsed;

		/// <summary>
		/// True while the settings buttons exist; ShowSetting reads it to toggle and HideSetting
		/// resets it.
		/// </summary>
		public bool showSetting;

		#region Screen implementation

		public override void OnShow()
		{
			base.OnShow();

			// The song display is refreshed on every show, before CustomShow branches on
			// nextLevel.
			displaySong.OnUpdateData();
		}

		public override void OnHide()
		{
			base.OnHide();
		}

		public override bool CustomShow()
		{
			#region C
			Create();
			OnShow();

			if(!controller.counter.nextLevel)
			{
				texts.score.Create();
				texts.score.SetScale(0);

				texts.best.Create();
				texts.best.SetScale(0);

				displaySong.Create();
				displaySong.SetScale(0.0);

				// The banner scales and fades in over 0.2 s. The separate sequence below holds it
				// 3 s, fades it out and only then pops in score and best, which start at scale 0.
				displaySong.Spawn(

					displaySong.Sequence(
						
						displaySong.Scale(duration: 0.2, finalScale: 1.0)
					),

					displaySong.Sequence(
						
						displaySong.Fade(duration: 0.2, finalFade: 1.0)
					)

				);

				displaySong.Sequence(
						
					displaySong.Delay(duration: 3.0),
					displaySong.Fade(duration: 0.2, finalFade: 0),

					displaySong.Finish(ended : () => 
					{
						texts.score.Spawn(

							texts.score.Sequence(

								texts.score.Scale(duration: 0.2, finalScale: 1.0)
							),

							texts.score.Sequence(

								texts.score.Fade(duration: 0.2, finalFade: 1.0)
							)
						);

						texts.best.Spawn(

							texts.best.Sequence(

								texts.best.Scale(duration: 0.2, finalScale: 1.0)
							),

							texts.best.Sequence(

								texts.best.Fade(duration: 0.2, finalFade: 1.0)
							)
						);

						// skinElement is shown here only when the ab_countdown parameter equals 1;
						// with the default 0 it stays at scale 0.
						if(Parameters.GetInt("ab_countdown", 0) == 1)
						{
							skinElement.Show();
						}
					})
				);

				mainMenu.Create();

				// Settings start closed on every full show, with showSetting reset to false.
				HideSetting();

				UpdateData();

				skinElement.Create();
				skinElement.SetScale(0);
				skinElement.OnUpdateData(true);		
				ShowLevelProgress();		
			}
			else
			{
				// The next-level path skips banner and menu: score appears at full scale at once
				// and the skin element is shown without waiting.
				texts.score.Create();
				texts.score.SetScale(1);

				skinElement.Create();
				skinElement.OnUpdateData(true);
				skinElement.Show();
			}
			#endregion
			return true;
		}

		public void ShowLevelProgress()
		{
			controller.counter.displayLevelProgress.Show();
		}

		public void HideLevelProgress()
		{
			controller.counter.displayLevelProgress.Hide();
		}

		public virtual void OnPrivacyPolicy()
		{
			UnityEngine.Application.OpenURL(Parameters.GetString("privacy_policy", string.Empty));
		}

		private void ShowApplication()
		{
			
		}

		public override bool CustomHide()
		{
			#region C
			displaySong.Destroy();

			texts.passed.Destroy();

			skinElement.Destroy();

			HideApplication();
			#endregion
			// Returns false, unlike Capture and Finish. It calls neither Destroy nor OnHide; it
			// destroys the song display, passed text and skin element and hides the banner ad.
			return false;
		}

		public void HideSetting()
		{
			buttons.store.Destroy();
			buttons.sound.Destroy();
			buttons.restore.Destroy();
			buttons.services.Destroy();
			buttons.policy.Destroy();

			showSetting = false;
		}

		public void ShowSetting()
		{
			// The first call creates the guide text and five settings buttons; the next call
			// removes the buttons through HideSetting.
			if(!showSetting)
			{
				texts.guide.Create();
				buttons.store.Create();
				buttons.sound.Create();
				buttons.restore.Create();
				buttons.services.Create();
				buttons.policy.Create();

				showSetting = true;
			}
			else
			{
				HideSetting();
			}
		}

		public virtual void OnSound()
		{
			// Sound, music and the character's sound are each flipped, so one tap switches all
			// three.
			Sound.ChangeState();
			Music.ChangeState();
			controller.character.ChangeSoundState();
		}

		public virtual void OnStageFinish()
		{
			texts.passed.Create();

			// The number shown is level + 1, so level 4 shows 5.
			texts.passed.SetData(controller.counter.values.level + 1);
			texts.passed.SetScale(0);
			texts.passed.SetFade(0);

			texts.passed.Spawn(

				// 0
				texts.passed.Sequence(

					texts.passed.Scale(duration: 0.5, finalScale: 1.0)
				),

				texts.passed.Sequence(

					texts.passed.Fade(duration: 0.5, finalFade: 1.0)
				)
			);

			// After a 1.5 s hold the text shrinks and fades back to 0 in 0.2 s.
			texts.passed.Sequence(
						
						texts.passed.Delay(duration: 1.5),

						texts.passed.Finish(ended: () => 
						{
							texts.passed.Spawn(

								texts.passed.Sequence(

									texts.passed.Scale(duration: 0.2, finalScale: 0.0)
								),

								texts.passed.Sequence(

									texts.passed.Fade(duration: 0.2, finalFade: 0.0)
								)
							);
						})
					);
		}

		public virtual void OnLose()
		{

		}

		/// <summary>
		/// Passing false leaves controller.Pause to the caller. Only score fades out here, while
		/// OnResume fades both score and best in.
		/// </summary>
		public virtual void OnPause(bool pauseController = true)
		{
			if(pauseController) controller.Pause();

			texts.score.Sequence(

				// 0
				texts.score.Fade(duration: 0.2, finalFade: 0.0)

			);
			
			controller.character.OnPause();
		}

		public virtual void OnResume()
		{
			texts.score.Sequence(

				// 0
				texts.score.Fade(duration: 0.2, finalFade: 1.0)

			);

			texts.best.Sequence(

				// 0
				texts.best.Fade(duration: 0.2, finalFade: 1.0)

			);

			controller.character.OnResume();
		}

		public virtual void UpdateData()
		{
			texts.score.SetData(controller.counter.values.score.current);
			texts.best.SetData(controller.counter.values.score.best);

			controller.counter.displayLevelProgress.OnUpdateProgress();
		}
		#endregion

		private void HideApplication()
		{
			Ad.Hide(Ad.Type.BANNER);
		}

		public void HideMainMenu()
		{
			// Guarded by mainMenu.states.create, so calls after the menu is gone do nothing; the
			// best text and banner ad go with the menu.
			if(mainMenu.states.create)
            {
				mainMenu.Destroy();
				texts.best.Destroy();

				HideApplication();
			}
		}

		public virtual void OnStore()
		{
			// Both Hide calls pass callbacks: one sets state FINISH then requests GAME, the other
			// requests STORE.
			Hide(hide : () =>
			{
				controller.state = Controller.State.FINISH;
				controller.ChangeState(state: Controller.State.GAME);
			});

			Hide(hide : () => 
			{
				controller.ChangeState(state: Controller.State.STORE);
			});
		}

		protected virtual void UpdateAd()
		{
            // Only ENABLE and DISABLE change the button; any other ad state leaves its
            // interactivity and colour as they were.
            switch (Ad.state)
            {
                case Ad.State.ENABLE:
                    buttons.noads.SetInteractions(true);
					buttons.noads.SetColor(1.0, 0.7254901960784313, 0.0, 1.0);
                    break;

                case Ad.State.DISABLE:
                    buttons.noads.SetInteractions(false);
                    buttons.noads.SetColor(0.48627450980392156, 0.48627450980392156, 0.48627450980392156, 1.0);
                    break;
                default:
                    break;
            }
		}

		public virtual void OnServices()
		{
			controller.popups.process.Show(QuaroRio.Application.Popups.Process.Type.SERVICES, 
			resultCallback: (state) => 
			{
				// Only a failed result gets feedback: a shake of +10, -20, +20, -10 on x over 0.4
				// s that ends where it started.
				if(!state)
				{
					buttons.services.Sequence(
						buttons.services.MoveBy(duration: 0.1f, 	x : 10.0, y : 0.0).SetEase(Ease.InSine),
						buttons.services.MoveBy(duration: 0.1f, 	x : -20.0, y : 0.0).SetEase(Ease.InSine),
						buttons.services.MoveBy(duration: 0.1f, 	x : 20.0, y : 0.0).SetEase(Ease.InSine),
						buttons.services.MoveBy(duration: 0.1f, 	x : -10.0, y : 0.0).SetEase(Ease.InSine)
					);
				}
			}, nameSkin : string.Empty);
		}

		public virtual void OnRestore()
		{
			controller.popups.process.Show(QuaroRio.Application.Popups.Process.Type.PURCHASE_RESTORE, 
			resultCallback: (state) => 
			{
				if(!state)
				{
					buttons.restore.Sequence(
						buttons.restore.MoveBy(duration: 0.1f, 	x : 10.0, y : 0.0).SetEase(Ease.InSine),
						buttons.restore.MoveBy(duration: 0.1f, 	x : -20.0, y : 0.0).SetEase(Ease.InSine),
						buttons.restore.MoveBy(duration: 0.1f, 	x : 20.0, y : 0.0).SetEase(Ease.InSine),
						buttons.restore.MoveBy(duration: 0.1f, 	x : -10.0, y : 0.0).SetEase(Ease.InSine)
					);
				}
			}, nameSkin : string.Empty);
		}

		public virtual void OnAd()
		{
			// The purchase popup is the only one here given nameSkin "0"; the others pass an empty
			// string.
			controller.popups.process.Show(QuaroRio.Application.Popups.Process.Type.PURCHASE, 
				resultCallback: (state) => 
				{
					if(state)
					{
						// Ads are disabled before UpdateAd, so the button reads the DISABLE state
						// and greys itself out.
						Ad.Disable();
						UpdateAd();
                    }
					else
					{
						buttons.noads.Sequence(
							buttons.noads.MoveBy(duration: 0.1f, 	x : 10.0, y : 0.0).SetEase(Ease.InSine),
							buttons.noads.MoveBy(duration: 0.1f, 	x : -20.0, y : 0.0).SetEase(Ease.InSine),
							buttons.noads.MoveBy(duration: 0.1f, 	x : 20.0, y : 0.0).SetEase(Ease.InSine),
							buttons.noads.MoveBy(duration: 0.1f, 	x : -10.0, y : 0.0).SetEase(Ease.InSine)
						);
					}
				}, nameSkin : "0");
		}
	}
}
