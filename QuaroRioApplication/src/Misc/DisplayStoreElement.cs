/*
 * Drives one store tile for an Item: a click moves the item through its states, and an update
 * rebuilds the tile's visuals to match. A click on a locked item opens a social page, plays a
 * rewarded ad or spends currency, and several of these paths end in the unlock popup, whose
 * callback selects the item through ChangeState. ChangeState saves the change through the item and
 * redraws the whole store screen, which calls OnUpdateData on each tile again. OnUpdateData works
 * in passes: it clears badges, shrinks the outgoing frame, pops in the new one, adds lock badges,
 * then builds and animates the preview.
 */
using System;
using UnityEngine;
using DG.Tweening;
using QuaroRio.Audio;
using QuaroRio.Entities;
using QuaroRio.Platform;
using QuaroRio.Application.Entities;

namespace QuaroRio.Application.Misc
{

public class DisplayStoreElement : Button
{
	[Header("Entity references")]
	public Controller controller;
	[Header("DisplayStoreElement references")]
	public States states;
	public Elements elements;
	[Header("DisplayStoreElement audio references")]
	public Audio audio;

	/// <summary>
	/// Set through SetItem; every click branch and every pass of OnUpdateData reads its state,
	/// category, action and type.
	/// </summary>
	public Item item;

	[Serializable]
	public struct States
	{
		public DisplayStoreElementState random;
		public DisplayStoreElementState facebook;
		public DisplayStoreElementState instagram;
		public DisplayStoreElementState twitter;
		public DisplayStoreElementState youtube;
		public DisplayStoreElementState currency;
		public DisplayStoreElementState video;
		public DisplayStoreElementState flag;
		public DisplayStoreElementState mission;
		public DisplayStoreElementState normal;
		public DisplayStoreElementState select;
		public DisplayStoreElementState update;
		public DisplayStoreElementState stage;
	}

	[Serializable]
	public struct Elements
	{
		public Node random;
		public Node ball;
		public Node plate;
		public DisplaySongElement song;
	}

	[Serializable]
	public struct Audio
	{
		public AudioSource cancel;
		public AudioSource error;
		public AudioSource selected;
	}

	protected override void OnCreate()
	{
		base.OnCreate();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Dispatches on item.state: a selected item starts play or closes the store, a normal item
	/// becomes selected, and a locked item tries one unlock route chosen by its category.
	/// </summary>
	protected override void OnPointerClick()
	{
		base.OnPointerClick();

		switch(item.state)
		{
			case Item.State.SELECTED:
			controller.environment.UpdateIndexes();

			// Song and skin items close the store, remove the character and, once the song
			// download finishes, clear the counter's nextLevel flag and switch the controller from
			// NONE to GAME; other types just close the store.
			if(item.type == Item.Type.SONG || item.type == Item.Type.SKIN)
			{
				controller.screens.store.Hide(null);
				controller.character.Destroy(true);

				controller.controllers.songs.DownloadSong
				(() =>
				{
					controller.counter.nextLevel = false;
					
					controller.state = Controller.State.NONE;
					controller.ChangeState(Controller.State.GAME);
				});
			}
			else
			{
				controller.screens.store.Hide();
			}
			
			break;

			case Item.State.NORMAL:
			// The selection is saved and the store redrawn before the environment indexes are
			// refreshed and the selected sound plays.
			ChangeState(Item.State.SELECTED);
			controller.environment.UpdateIndexes();
			Sound.Play(audio.selected);
			break;

			case Item.State.LOCKED:
			switch(item.category)
			{
				case Item.Category.SOCIAL:
				// Each of the four social actions opens its publisher page; any other action opens
				// nothing but still reaches the popup below.
				switch(item.action)
				{
					case Item.Action.FACEBOOK: Media.OpenPublisherFacebook(); break;
					case Item.Action.TWITTER: Media.OpenPublisherTwitter(); break;
					case Item.Action.INSTAGRAM: Media.OpenPublisherInstagram(); break;
					case Item.Action.YOUTUBE: Media.OpenPublisherYoutube(); break;
				}
				
				// The unlock popup appears after a 0.5 second delay queued on the controller, and
				// closing it selects this item.
				controller.Sequence(Tweener_Delay.Delay(controller, 0.5), Tweener_Misc.Finish(controller, () =>
				{
					controller.popups.unlock.index.Show(item.index, item.type, () => { ChangeState(Item.State.SELECTED); });
				}));
				break;

				default:
				// Remaining views are checked before missions, so an item with views left always
				// goes to the ad. With no views left and fewer completed missions than
				// item.missions, the click does nothing.
				if(item.video > 0)
				{
					// The first callback gets true when the ad rewarded: one view is used, saved
					// and the tile redrawn, and for a VIDEO item at 0 views that redraw opens the
					// unlock popup. The second callback shows the process popup while true and
					// hides it when false.
					Ad.Show(Ad.Type.INCENTIVIZED, (bool state) =>
					{
						if(state)
						{
							item.video--;
							item.Save();
							OnUpdateData();
						}
					}, (bool state) =>
					{
						if(state)
						{
							controller.popups.process.Show();
						}
						else
						{
							controller.popups.process.Hide();
						}
					});
				}
				else if(item.missions <= controller.controllers.mission.GetCompleteMissions())
				{
					// Reaching the stage unlocks the item; before that the price is charged when
					// the player has enough coins.
					if(item.stage < controller.counter.values.level)
					{
						// Example: item.stage 4 at level 5 unlocks for free; at level 4 or below
						// the price check decides.
						controller.popups.unlock.index.Show(item.index, item.type, () => { ChangeState(Item.State.SELECTED); });
						OnUpdateData();
					}
					else if(controller.counter.values.currency >= item.price)
					{
						// The price is subtracted before the popup opens, and the counter is saved
						// right after.
						controller.counter.OnCurrency(-item.price);
						controller.popups.unlock.index.Show(item.index, item.type, () => { ChangeState(Item.State.SELECTED); });

						controller.counter.Save();
					}
					else
					{
						// Not enough coins: the tile shakes by +10, -20, +20 and -10 in x over 0.4
						// seconds, which nets to zero, so it ends where it started.
						Sequence
						(
							Tweener_Move.MoveBy(this, 0.1, 10d, 0d).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(this, 0.1, -20d, 0d).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(this, 0.1, 20d, 0d).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(this, 0.1, -10d, 0d).SetEase(Ease.InSine)
						);

						// The currency counter repeats the same net-zero shake after a 0.4 second
						// delay, so it begins as the tile's shake ends.
						controller.counter.currency.Sequence
						(
							Tweener_Delay.Delay(controller.counter.currency, 0.4),
							Tweener_Move.MoveBy(controller.counter.currency, 0.1, 10d, 0d).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(controller.counter.currency, 0.1, -20d, 0d).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(controller.counter.currency, 0.1, 20d, 0d).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(controller.counter.currency, 0.1, -10d, 0d).SetEase(Ease.InSine)
						);

						// The error sound plays at once and the cancel sound follows 0.5 seconds
						// later.
						Sequence
						(
							Tweener_Delay.Delay(this, 0.5),
							Tweener_Misc.Finish(this, () =>
							{
								Sound.Play(audio.cancel);
							})
						);

						Sound.Play(audio.error);
					}
				}
				break;
			}

			break;
		}
	}

	/// <summary>
	/// Only a selected tile plays the base click sound; other states play their own sounds in
	/// OnPointerClick or stay silent.
	/// </summary>
	protected override void OnPointerClickAudio()
	{
		switch(item.state)
		{
			case Item.State.SELECTED: base.OnPointerClickAudio(); break;
			default: break;
		}
	}

	/// <summary>
	/// Each pass is a separate switch on item.state, so their order matters. Destroy first clears
	/// badges and previews, and later passes recreate what the state needs. The normal, select and
	/// update frames are not cleared by Destroy; the passes handle them.
	/// </summary>
	public virtual void OnUpdateData()
	{
		Destroy();

		switch(item.state)
		{
			// The frame that no longer applies shrinks to scale 0 over 0.2 seconds and is
			// destroyed when the tween finishes. A selected item drops the normal frame, and any
			// other state drops the select frame.
			case Item.State.SELECTED:
			if(states.normal.states.create)
			{
				states.normal.Sequence
				(
					Tweener_Scale.Scale(states.normal, 0.2, 0d).SetEase(Ease.InSine),
					Tweener_Misc.Finish(states.normal, () => { states.normal.Destroy(true); })
				);
			}
			break;

			default:
			if(states.select.states.create)
			{
				states.select.Sequence
				(
					Tweener_Scale.Scale(states.select, 0.2, 0d).SetEase(Ease.InSine),
					Tweener_Misc.Finish(states.select, () => { states.select.Destroy(true); })
				);
			}
			break;
		}

		// True when the normal frame is absent or below full scale, so a frame already at scale 1
		// is not popped in again.
		var normalState = !states.normal.states.create || states.normal.GetScale() < 1;

		switch(item.state)
		{
			case Item.State.SELECTED: break;

			default:
			if(normalState)
			{
				// Pops the frame in from scale 0 and fade 0 to 1 over 0.6 seconds; Spawn runs the
				// scale and fade sequences side by side.
				states.normal.Create(true);
				states.normal.SetScale(0d);
				states.normal.SetFade(0d);
				states.normal.SetPosition(0d, 0d);

				states.normal.Spawn
				(
					states.normal.Sequence
					(
						Tweener_Scale.Scale(states.normal, 0.6, 1d).SetEase(Ease.OutElastic, 0f, 0.6f)
					),
					states.normal.Sequence
					(
						Tweener_Color.Fade(states.normal, 0.6, 1d).SetEase(Ease.OutElastic, 0f, 0.6f)
					)
				);
			}

			// Random-action items get the random badge at y -100; StopTweens cancels any running
			// tween before the reset.
			switch(item.action == Item.Action.RANDOM)
			{
				case true:
				var randomState = !states.random.states.create || states.random.GetScale() < 1;
				if(randomState)
				{
					states.random.Create(true);
					states.random.StopTweens();
					states.random.SetScale(0d);
					states.random.SetFade(0d);
					states.random.SetPosition(0d, -100d);
					
					states.random.Spawn
					(
						states.random.Sequence
						(
							Tweener_Scale.Scale(states.random, 0.6, 1d).SetEase(Ease.OutElastic, 0f, 0.6f)
						),
						states.random.Sequence
						(
							Tweener_Color.Fade(states.random, 0.6, 1d).SetEase(Ease.OutElastic, 0f, 0.6f)
						)
					);
				}
				break;
			}
			break;
		}

		switch(item.state)
		{
			case Item.State.NORMAL:
			// A normal item sends any existing currency badge away: it fades out while rising 100
			// over 0.6 seconds, then is destroyed.
			if(states.currency.states.create)
			{
				states.currency.Spawn
				(
					states.currency.Sequence
					(
						Tweener_Color.Fade(states.currency, 0.6, 0d).SetEase(Ease.InElastic, 0f, 0.6f)
					),
					states.currency.Sequence
					(
						Tweener_Move.MoveBy(states.currency, 0.6, 0d, 100d).SetEase(Ease.InElastic, 0f, 0.6f),
						Tweener_Misc.Finish(states.currency, () => { states.currency.Destroy(true); })
					)
				);
			}
			break;

			case Item.State.SELECTED:
			// Every redraw of a selected item restarts the select frame's pop-in from scale 0.
			states.select.Create(true);
			states.select.SetScale(0d);
			states.select.SetFade(0d);
			states.select.SetPosition(0d, 0d);

			states.select.Spawn
			(
				states.select.Sequence
				(
					Tweener_Scale.Scale(states.select, 0.6, 1d).SetEase(Ease.OutElastic, 0f, 0.6f)
				),
				states.select.Sequence
				(
					Tweener_Color.Fade(states.select, 0.6, 1d).SetEase(Ease.OutElastic, 0f, 0.6f)
				)
			);
			break;

			case Item.State.LOCKED:
			// Destroy runs again here, which also removes the random badge a locked random item
			// got in the previous pass.
			Destroy();

			if(item.type == Item.Type.SONG)
			{
				elements.song.Create(item);
			}

			switch(item.category)
			{
				case Item.Category.SOCIAL:
				switch(item.action)
				{
					case Item.Action.FACEBOOK: states.facebook.Create(true); break;
					case Item.Action.INSTAGRAM: states.instagram.Create(true); break;
					case Item.Action.TWITTER: states.twitter.Create(true); break;
					case Item.Action.YOUTUBE: states.youtube.Create(true); break;
				}
				break;

				case Item.Category.CURRENCY:
				states.currency.Create(item);
				break;

				case Item.Category.FLAG:
				states.flag.Create(item);
				break;

				case Item.Category.STAGE:
				// Example: stage 8 at level 5 shows the stage badge. At level 8 or above the popup
				// opens, but only while the controller is in STORE, and its callback selects the
				// item unless it is a song.
				if(item.stage > controller.counter.values.level)
				{
					states.stage.Create(item);
				}
				else if(controller.state == Controller.State.STORE)
				{
					controller.popups.unlock.index.Show(item.index, item.type, () =>
					{
						if(item.type != Item.Type.SONG)
						{
							ChangeState(Item.State.SELECTED);
						}
					});
				}
				break;

				case Item.Category.VIDEO:
				// With views left the video badge is built from the item; at 0 or less the unlock
				// popup opens during the redraw itself.
				if(item.video > 0)
				{
					states.video.Create(item);
				}
				else
				{
					controller.popups.unlock.index.Show(item.index, item.type, () => { ChangeState(Item.State.SELECTED); });
				}
				break;

				case Item.Category.MISSION:
				// Until enough missions are complete, the mission badge stays. After that the
				// currency badge takes over, placed at y -100 with full fade if it was not already
				// shown, while the mission badge fades and rises 100 before being destroyed.
				if(item.missions > controller.controllers.mission.GetCompleteMissions())
				{
					states.mission.Create(item);
				}
				else
				{
					if(!states.currency.states.create)
					{
						states.currency.SetPosition(0d, -100d);
						states.currency.SetFade(1d);
					}

					states.currency.Create(item);

					if(states.mission.states.create)
					{
						states.mission.Spawn
						(
							states.mission.Sequence
							(
								Tweener_Color.Fade(states.mission, 0.6, 0d).SetEase(Ease.InElastic, 0f, 0.6f)
							),
							states.mission.Sequence
							(
								Tweener_Move.MoveBy(states.mission, 0.6, 0d, 100d).SetEase(Ease.InElastic, 0f, 0.6f),
								Tweener_Misc.Finish(states.mission, () => { states.mission.Destroy(true); })
							)
						);
					}
				}
				break;
			}
			break;
		}

		switch(item.state)
		{
			case Item.State.NORMAL:
			// A normal item stops the preview tweens, and a selected item drops the random badge.
			elements.random.StopTweens();
			elements.ball.StopTweens();
			elements.plate.StopTweens();
			break;

			case Item.State.SELECTED:
			states.random.Destroy(true);
			break;
		}

		switch(item.state)
		{
			case Item.State.NORMAL:
			case Item.State.SELECTED:
			// Normal and selected items lose every lock badge and preview, then get a static
			// preview for their action or type; the selected pass below adds motion on top.
			states.video.Destroy(true);
			states.flag.Destroy(true);
			states.currency.Destroy(true);
			states.facebook.Destroy(true);
			states.instagram.Destroy(true);
			states.twitter.Destroy(true);
			states.youtube.Destroy(true);
			states.update.Destroy(true);
			states.stage.Destroy(true);
			elements.random.Destroy(true);
			elements.ball.Destroy(true);
			elements.plate.Destroy(true);
			if(elements.song) elements.song.Destroy(true);

			states.normal.SetPosition(0d, 0d);

			switch(item.action)
			{
				case Item.Action.RANDOM:
				elements.random.Create(true);
				elements.random.SetTexture("Balls/" + item.index);
				// The random ball's 3 second RotateBy loops incrementally, so the turn keeps
				// accumulating.
				elements.random.Sequence(Tweener_Rotate.RotateBy(elements.random, 3d, 0d, -100d, 0d), Tweener_Misc.Loops(elements.random, LoopType.Incremental));
				break;

				default:
				switch(item.type)
				{
					case Item.Type.BALL:
					elements.ball.Create(true);
					elements.ball.SetTexture("Balls/" + item.index);
					break;

					case Item.Type.SKIN:
					elements.plate.Create(true);

					// Example: item.index 2005 gives skinIndex 3. The texture cycles by plateIndex
					// % plates, so plateIndex 7 with 3 plates loads "Platform/2005/1", and the
					// mesh is swapped for the skin scheme's shared mesh.
					var skinIndex = item.index - 2002;

					var scheme = controller.environment.GetSkinScheme(skinIndex);
					var meshFilter = elements.plate.GetComponent<MeshFilter>();
					var plateIndex = controller.counter.values.plateIndex;
					var plates = controller.elements.skinPool[skinIndex].plates;
					var path = "Platform/" + item.index + "/" + plateIndex % plates;

					meshFilter.mesh = scheme.meshFilter.sharedMesh;
					elements.plate.SetTexture(path);
					elements.plate.SetRotation(-45d, -10d, 0d);
					break;

					case Item.Type.SONG: elements.song.Create(item); break;
				}
				break;
			}

			break;
		}

		switch(item.state)
		{
			case Item.State.SELECTED:
			switch(item.action)
			{
				case Item.Action.RANDOM: break;

				default:
				switch(item.type)
				{
					case Item.Type.BALL:
					elements.ball.Create(true);
					elements.ball.SetTexture("Balls/" + item.index);
					// A selected ball is recreated with a spin that loops incrementally every 3
					// seconds.
					elements.ball.Sequence(Tweener_Rotate.RotateBy(elements.ball, 3d, 0d, -100d, 0d), Tweener_Misc.Loops(elements.ball, LoopType.Incremental));
					break;

					case Item.Type.SONG: elements.song.Create(item); break;

					case Item.Type.SKIN:
					elements.plate.Create(true);

					var skinIndex = item.index - 2002;

					var scheme = controller.environment.GetSkinScheme(skinIndex);
					var meshFilter = elements.plate.GetComponent<MeshFilter>();
					var plateIndex = controller.counter.values.plateIndex;
					var plates = controller.elements.skinPool[skinIndex].plates;
					var path = "Platform/" + item.index + "/" + plateIndex % plates;
					
					meshFilter.mesh = scheme.meshFilter.sharedMesh;
					elements.plate.SetTexture(path);
					elements.plate.SetRotation(-45d, -60d, 0d);
					// A selected plate starts at -45, -60, swings to -45, 60 and back over 3
					// seconds each, and the loop restarts.
					elements.plate.Sequence(Tweener_Rotate.Rotate(elements.plate, 3d, -45d, 60d, 0d), Tweener_Rotate.Rotate(elements.plate, 3d, -45d, -60d, 0d), Tweener_Misc.Loops(elements.plate, LoopType.Restart));
					break;
				}
				break;
			}
			break;

			case Item.State.LOCKED:
			// Locked items hide the ball and plate previews; the update badge appears only when
			// item.update is exactly 1.
			elements.ball.Destroy(true);
			elements.plate.Destroy(true);
			if(item.update == 1) states.update.Create(true);
			if(item.type == Item.Type.SONG) elements.song.Create(item);
			break;
		}

		if(states.normal.states.create) states.normal.SetPosition(0d, 0d);
	}

	/// <summary>
	/// Entry point for a tile: stores the item and draws it at once.
	/// </summary>
	public virtual void SetItem(Item item)
	{
		this.item = item;
		OnUpdateData();
	}

	public virtual Item GetItem()
	{
		return item;
	}

	protected virtual void ChangeState(Item.State state)
	{
		// The store screen is redrawn with false after the item takes its new state, so every tile
		// reflects the change.
		item.ChangeState(controller, state);
		controller.screens.store.OnUpdateData(false);
	}

	/// <summary>
	/// Clears every badge and preview except the normal, select and update frames; elements.song is
	/// checked first because a tile may have none assigned.
	/// </summary>
	private void Destroy()
	{
		states.video.Destroy(true);
		states.flag.Destroy(true);
		states.currency.Destroy(true);
		states.facebook.Destroy(true);
		states.instagram.Destroy(true);
		states.twitter.Destroy(true);
		states.youtube.Destroy(true);
		states.random.Destroy(true);
		states.mission.Destroy(true);
		states.stage.Destroy(true);
		elements.random.Destroy(true);
		elements.ball.Destroy(true);
		elements.plate.Destroy(true);
		if(elements.song) elements.song.Destroy(true);
	}
}

}
