/*
 * Drives whole player flows through the Device base. Each test boots a fresh device with chosen
 * saved values, and any remote values set before Boot. It then taps screen paths, holds the play
 * area and advances game time. It asserts on the controller state, the counters, the saved prefs,
 * the screen dump and the printed ads, billing, browser and analytics lines. Until is used
 * wherever the exact frame of a transition is not fixed, and Restart reopens the same data folder
 * to check what was saved. The last tests read the post effects' private materials by reflection
 * and call the triangulation library directly.
 */
using QuaroRio.Application;
using QuaroRio.Player;
using System.Linq;
using Xunit;
using State = QuaroRio.Application.Controller.State;

namespace QuaroRio.Tests
{
	/// <summary>
	/// One test per job of the game, driven as the player drives it: taps, presses of the play
	/// area and waits, then what is shown, counted, saved and printed.
	/// </summary>
	public class Jobs : Device
	{
		/// <summary>Every plate broken gives a long boost, in which black arches break too.</summary>
		void NoFails()
		{
			// These are set before Boot so the session starts with them, and Dispose clears both
			// keys again for the next test.
			Remote("plate_to_boost", "1");
			Remote("boost_duration", "100");
		}

		[Fact]
		public void NewDeviceOpensOnTheDailyRewardThenTheMenu()
		{
			// With promotion true, Boot saves no promotion.time, so the device has no record of a
			// taken reward and the daily reward screen opens.
			Boot(promotion: true);
			Wait(2);
			Assert.Equal(State.PROMOTION, C.state);
			// Only the day that can be taken is tappable; the next day shows but does not respond.
			Shows("screens.promotion/element1 [taps]");
			Shows("screens.promotion/element2 [no taps]");
			Tap("promotion/element1");
			Wait(4);
			// Day one pays 50 coins.
			Assert.Equal(50, Values.currency);
			Tap("promotion/buttons.close");
			Wait(2);
			Assert.Equal(State.MENU, C.state);
			Shows("screens.menu/buttons.start [taps]");
			Assert.Contains("[ads] ironsource load banner", Out);
			// Reopening on the same data opens on the menu with the coins kept, so both the taken
			// reward and the currency were saved.
			Restart();
			Assert.Equal(State.MENU, C.state);
			Assert.Equal(50, Values.currency);
		}

		[Theory]
		[InlineData(30, 3, 4, 500)]
		[InlineData(50, 3, 1, 50)]
		[InlineData(30, 6, 7, 5000)]
		public void DailyRewardStreakGoesOnWithinTwoDays(int hoursAgo, int lastDay, int day, int reward)
		{
			// The saved time is hoursAgo in the past, and lastDay is the last day taken. At 30
			// hours the streak goes on: day 3 leads to day 4 paying 500, and day 6 leads to day 7
			// paying 5000. At 50 hours the streak breaks and day 1 pays 50 again.
			Boot(true, ("promotion.time", Times.Now() - hoursAgo * 3600), ("promotion.index", lastDay));
			Wait(2);
			Assert.Equal(State.PROMOTION, C.state);
			Tap("promotion/element" + day);
			Wait(4);
			Assert.Equal(reward, Values.currency);
			// The reward is written to the prefs at once, not only when the session ends.
			Assert.Equal(reward, Saved("values.currency"));
		}

		[Fact]
		public void HoldingSmashesPlatesAndTheFinishPlateStartsTheNextLevel()
		{
			NoFails();
			// missions.index 1 skips the first mission, score 15 in one game, which this run would
			// otherwise complete. Best 3 is low enough that the run beats it and shows the score
			// notification.
			Boot(("missions.index", 1), ("values.score.best", 3));
			Hold(0.5);
			int score = Values.score.current;
			Assert.True(score > 3);
			// In the first level every plate broken adds one to both the score and the level
			// progress.
			Assert.Equal(score, Values.levelProgress.progress);
			Shows("texts.score \"" + score + "\"");
			Shows("controllers.notifications/score");
			Wait(1);
			// With the press released for a second, the score does not move.
			Assert.Equal(score, Values.score.current);
			session.Down();
			// Holding on breaks the rest of level 0. The built-in map gives that level 27 plates,
			// so the score ends at 27.
			Assert.True(Until(() => Values.level == 1, 10));
			Assert.Equal(27, Values.score.current);
			Shows("LEVEL 1 PASSED");
			// Passing the level resets progress to the next level's size of 53 and saves both the
			// level and the stage counter.
			Assert.Equal(0, Values.levelProgress.progress);
			Assert.Equal(53, Values.levelProgress.max);
			Assert.Equal(1, Saved("values.level"));
			Assert.Equal(1, Saved("values.stage.counter"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void BlackArchLosesTheRunWithAReviveOfferOnlyOnline(bool online)
		{
			// Reachability is set before Boot, and Dispose puts it back for later tests.
			if (!online) UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.NotReachable;
			Boot(("missions.index", 1));
			// Without NoFails, a held press reaches a black arch and the run leaves GAME.
			session.Down();
			Assert.True(Until(() => C.state != State.GAME, 15));
			int score = Values.score.best;
			Assert.True(score > 0);
			if (online)
			{
				Assert.Equal(State.REVIVE, C.state);
				Shows("screens.revive/texts.score \"" + score + "\"");
				// The close button starts untappable and becomes tappable after three seconds.
				Shows("screens.revive/buttons.close [no taps]");
				Wait(3);
				Tap("revive/buttons.close");
				Assert.True(Until(() => C.state == State.MENU, 3));
			}
			// Offline, the run goes straight to the menu. Either way the run's score is saved as
			// the best.
			Assert.Equal(State.MENU, C.state);
			Assert.Equal(score, Saved("values.score.best"));
			Hides("screens.revive");
		}

		[Fact]
		public void RewardedVideoRevivesTheRun()
		{
			Boot(("missions.index", 1));
			session.Down();
			Assert.True(Until(() => C.state == State.REVIVE, 15));
			// The press is released so the revived run does not go on holding.
			session.Up();
			int score = Values.score.current;
			Tap("revive/buttons.action");
			Assert.True(Until(() => C.state == State.GAME, 2));
			// The rewarded video reports watched and rewarded, so the run resumes with its score
			// kept and scores again on a hold.
			Assert.Contains("[ads] ironsource show rewarded video: watched, reward", Out);
			Assert.Equal(score, Values.score.current);
			Hold(1);
			Assert.True(Values.score.current > score);
		}

		[Fact]
		public void FinishScreenShowsTheRunThenTheMenuWithAnInterstitialOnceDue()
		{
			Boot();
			// Thirty seconds passes the first-launch delay before an interstitial; in the
			// interstitial theory of Rules, 20 seconds is too soon and 31 is due.
			Wait(30);
			// Capture then close reaches the finish screen from the menu without playing, so
			// completion reads 0%.
			Tap("mainMenu/capture");
			Wait(1.5);
			Tap("capture/buttons.close");
			Assert.True(Until(() => C.state == State.FINISH, 1));
			Wait(1.5);
			Shows("screens.finish/texts.complete \"0%\"");
			Shows("screens.finish/buttons.close [taps]");
			// No interstitial shows on the finish screen itself. Closing it shows one and saves
			// Interstitial.FirstAppLaunch as 1.
			Assert.DoesNotContain("show interstitial", Out);
			Tap("finish/buttons.close");
			Assert.True(Until(() => C.state == State.MENU, 3));
			Assert.Contains("[ads] ironsource show interstitial", Out);
			Assert.Equal(1, Saved("Interstitial.FirstAppLaunch"));
			Hides("screens.finish");
		}

		[Fact]
		public void CaptureShowsTheRecordedFramesAndASharePaysCoins()
		{
			Boot();
			Tap("mainMenu/capture");
			Wait(1);
			Assert.Equal(State.CAPTURE, C.state);
			// The preview texture is a different object a tenth of a second later, which shows
			// that recorded frames play rather than one still image.
			var preview = C.GetComponentInChildren<QuaroRio.CapturePreview>().GetComponent<UnityEngine.UI.RawImage>();
			var frame = preview.texture;
			Wait(0.1);
			Assert.NotNull(frame);
			Assert.NotSame(frame, preview.texture);
			// Sharing prints a share line, pays coins up to 150, and then leads to the finish
			// screen.
			Tap("capture/buttons.action");
			Assert.Contains("[share]", Out);
			Wait(1);
			Assert.Equal(150, Values.currency);
			Assert.Equal(State.FINISH, C.state);
			Shows("screens.finish");
			Hides("screens.capture");
		}

		[Fact]
		public void PauseHoldsTheRunResumeGoesOnAndRestartBeginsAgain()
		{
			NoFails();
			Boot(("missions.index", 1));
			Hold(0.5);
			int score = Values.score.current;
			Tap("game/pause");
			Wait(1);
			Shows("popups.pause/buttons.resume [taps]");
			// While the pause popup is open, holding the play area scores nothing.
			Hold(1);
			Assert.Equal(score, Values.score.current);
			Tap("pause/buttons.resume");
			Wait(1);
			Hides("popups.pause");
			Hold(0.5);
			Assert.True(Values.score.current > score);
			Tap("game/pause");
			Wait(1);
			// Restart starts a new run at once: the state stays GAME, with score and progress back
			// at zero.
			Tap("pause/buttons.restart");
			Wait(1.5);
			Assert.Equal(State.GAME, C.state);
			Assert.Equal(0, Values.score.current);
			Assert.Equal(0, Values.levelProgress.progress);
			Hides("popups.pause");
			Hold(0.5);
			Assert.True(Values.score.current > 0);
		}

		/// <summary>
		/// This is the path of a row in the store's song tab. The number after # is the row, which
		/// is one more than the song index, and mItem[0] is the item in that row.
		/// </summary>
		const string Row = "tabs[2].section/listview/reference.store.row(Clone)#";

		[Fact]
		public void StoreTabsUnlockSongsByStageAndVideoAndSelectOne()
		{
			// Opening the store at level 2 first shows an unlock popup naming Night Drive. Row 3
			// needs one video, and row 4 needs stage 3.
			Boot(("values.level", 2), ("values.currency", 10));
			Tap("menu/buttons.store");
			Wait(2);
			Assert.Equal(State.STORE, C.state);
			Shows("popups.unlock.index/element3/text \"Night Drive\"");
			Tap("index/buttons.close");
			Wait(1);
			Shows(Row + "3/mItem[0]/elements.song/levelTile \"Watch 1 video to Unlock\"");
			Shows(Row + "4/mItem[0]/states.stage/text \"3\"");
			Tap("tabs[1].button");
			Wait(0.5);
			Shows("tabs[1].section/listview/reference.store.row(Clone)/mItem[0]/states.select");
			Hides("tabs[2].section");
			Tap("tabs[2].button");
			Wait(0.5);
			// Tapping the video row plays a rewarded video and unlocks Sunrise.
			Tap(Row + "3/mItem[0]");
			Assert.Contains("[ads] ironsource show rewarded video: watched, reward", Out);
			Wait(1);
			Shows("popups.unlock.index/element3/text \"Sunrise\"");
			Tap("index/buttons.close");
			Wait(1);
			// Selecting row 2 moves the select state off row 1.
			Tap(Row + "2/mItem[0]");
			Wait(1);
			Shows(Row + "2/mItem[0]/states.select");
			Hides(Row + "1/mItem[0]/states.select");
			Restart();
			var store = C.controllers.store;
			// After Restart the selection (index 1) and the three unlocked songs are still there.
			Assert.Equal(1, store.GetCurrentIndex(QuaroRio.Application.Misc.Item.Type.SONG));
			Assert.Equal(3, store.GetItemsCount(QuaroRio.Application.Misc.Item.Type.SONG, true));
			Tap("menu/buttons.store");
			Wait(2);
			Tap(Row + "4/mItem[0]");
			Wait(1);
			Shows("popups.unlock.index/element3/text \"Deep Blue\"");
			// At the end, unlocking Deep Blue from row 4 takes five of the ten coins.
			Assert.Equal(5, Values.currency);
		}

		[Fact]
		public void ChangedSongIsDownloadedWithProgressThenTheRunRestartsWithIt()
		{
			Boot(("values.level", 2), ("item.SONG.1.state", 0));
			Tap("menu/buttons.store");
			Wait(2);
			Tap(Row + "2/mItem[0]");
			Wait(0.5);
			Tap("buttons.close");
			string progress = "";
			// Polls one frame at a time, for up to 60 frames, until the process popup shows a
			// progress text. That text may be a percentage or already Done!.
			for (int i = 0; i < 60 && progress == ""; i++)
			{
				Wait(Session.Frame);
				progress = System.Text.RegularExpressions.Regex.Match(Screen, "popups.process/texts.process \"(.+)\"").Groups[1].Value;
			}
			Assert.Matches("^([0-9]+%|Done!)$", progress);
			Shows("popups.process/song/text \"Night Drive\"");
			Assert.True(Until(() => C.state == State.GAME, 60));
			Hides("popups.process");
			Assert.Equal("Night Drive", C.controllers.songs.GetCurrentLevel().title);
			// The downloaded file's path is saved under songs. plus the song's url, and it points
			// into the cache folder of this device's data.
			string cached = UnityEngine.PlayerPrefs.GetString("songs." + C.controllers.songs.GetCurrentLevel().url);
			Assert.StartsWith(System.IO.Path.Combine(data, "cache"), cached);
			Assert.True(System.IO.File.Exists(cached));
			Restart();
			Tap("menu/buttons.store");
			Wait(2);
			// Once the file is cached, choosing the song again starts the run with no process
			// popup.
			Tap(Row + "2/mItem[0]");
			Hides("popups.process");
			Assert.Equal(State.GAME, C.state);
		}

		[Fact]
		public void SongListComesFromTheRemoteConfigAndTheSongPlaysWithTheRun()
		{
			// The remote song_config replaces the song list. Its free first entry becomes the
			// menu's song.
			Remote("song_config", "{\"data\":[{\"ID\":7,\"Name\":\"Remote One\",\"Path\":\"skyline.wav\",\"Value\":0,\"UnlockType\":\"FREE\"}," +
				"{\"ID\":8,\"Name\":\"Remote Two\",\"Path\":\"sunrise.wav\",\"Value\":3,\"UnlockType\":\"GAME\"}]}");
			// A mission far on (300 boosts) that no bounce, score or boost of this run completes.
			Boot(("missions.index", 299));
			Shows("screens.menu/song/text \"Remote One\"");
			// The songs controller's source stays silent on the menu and plays only once a run has
			// started and the file has loaded, which Until waits for.
			var source = C.controllers.songs.source;
			Assert.False(source.isPlaying);
			session.Down();
			session.Up();
			Assert.True(Until(() => source.isPlaying, 60));
			Assert.EndsWith("skyline.wav", C.controllers.songs.GetCurrentLevel().url);
			Tap("game/pause");
			// Pause stops the song, resume plays it again, and losing the run stops it.
			Assert.False(source.isPlaying);
			Wait(1);
			Tap("pause/buttons.resume");
			Wait(1);
			Assert.True(source.isPlaying);
			session.Down();
			Assert.True(Until(() => C.state != State.GAME, 40));
			Assert.False(source.isPlaying);
		}

		[Fact]
		public void MissionCompletedInARunPaysItsRewardAndTheNextIsSaved()
		{
			NoFails();
			Boot();
			session.Down();
			// The default first mission, score 15 in one game, completes during the run, and its
			// popup opens as soon as the score reaches 15.
			Assert.True(Until(() => C.popups.currency.mission.states.create, 5));
			Assert.Equal(15, Values.score.current);
			Shows("controllers.notifications/mission");
			Shows("popups.currency.mission/mission/texts.description \"Score 15 in one game\"");
			Wait(3);
			// After three seconds the 50-coin reward is paid.
			Assert.Equal(50, Values.currency);
			Tap("currency.mission/buttons.close");
			Assert.True(Until(() => C.state == State.MENU, 3));
			// Closing the popup saves the next index, so after Restart the current mission is Jump
			// 30 times.
			Assert.Equal(1, Saved("missions.index"));
			Restart();
			Assert.Equal("Jump 30 times", C.controllers.mission.GetCurrentMissionDescription());
			Assert.Equal(50, Values.currency);
		}

		[Fact]
		public void MissionTriedFiveTimesIsSkippedByVideoOnTheFinishScreen()
		{
			// Five saved attempts on mission 1 make the finish screen offer a skip by video.
			Boot(("missions.1.attempts", 5));
			Tap("mainMenu/capture");
			Wait(1.5);
			Tap("capture/buttons.close");
			Assert.True(Until(() => Screen.Contains("screens.finish/missions/buttons.skip [taps]"), 3));
			Shows("screens.finish/missions/texts.title \"MISSION 1\"");
			Tap("finish/missions/buttons.skip");
			Assert.Contains("[ads] ironsource show rewarded video: watched, reward", Out);
			Wait(2);
			Shows("screens.finish/missions/texts.title \"MISSION 2\"");
			// The skip moves on to mission 2, saving both the index and a skip count of 1.
			Assert.Equal(1, Saved("missions.index"));
			Assert.Equal(1, Saved("missions.skipped"));
		}

		[Fact]
		public void WheelSpinsFreeOnceAnHourPaysAndSpinsAgainByVideo()
		{
			Boot();
			Tap("mainMenu/wheel");
			Wait(1);
			Assert.Equal(State.WHEEL, C.state);
			// The video spin button stays hidden until the free spin has been used.
			Hides("screens.wheel/buttons.action2");
			Tap("wheel/buttons.action1");
			// Eight seconds lets the free spin end; it pays between 50 and 200, saved at once.
			Wait(8);
			int paid = Values.currency;
			Assert.InRange(paid, 50, 200);
			Assert.Equal(paid, Saved("values.currency"));
			// The next free spin is saved an hour ahead. The counter reads 01:00:00 or 00:59 and
			// some seconds, depending on how many whole seconds have passed.
			Assert.InRange(Saved("wheel.time") - Times.Now(), 3590, 3600);
			Assert.Matches("screens.wheel/counter/text \"(00:59:[0-9]{2}|01:00:00)\"", Screen);
			Tap("wheel/buttons.action2");
			Assert.Contains("[ads] ironsource show rewarded video: watched, reward", Out);
			Wait(8);
			Assert.True(Values.currency > paid);
			Tap("wheel/buttons.close");
			Assert.True(Until(() => C.state == State.MENU, 3));
			// Back on the menu the wheel shows its disabled state. Switching the object off and on
			// again does not enable it while the hour runs.
			Shows("mainMenu/wheel/stateDisable");
			var wheel = C.GetComponentInChildren<QuaroRio.Application.Misc.Buttons.Wheel>().gameObject;
			wheel.SetActive(false);
			wheel.SetActive(true);
			Hides("mainMenu/wheel/stateEnable");
		}

		[Fact]
		public void PresentCountsDownThenPaysCoinsDoubledByVideo()
		{
			Boot();
			// A fresh present counts down from 05:00, or just under it, and tapping it early opens
			// nothing.
			Assert.Matches("mainMenu/present/text1 \"0(5:00|4:5[0-9])\"", Screen);
			Tap("mainMenu/present");
			Wait(1);
			Hides("popups.currency.present");
			// Booting again with these saved present values makes the present ready: it shows no
			// countdown and pays 50 when tapped.
			Boot(("present.time.current", Times.Now() - 60), ("present.time.elapsed", 0), ("present.index", 1));
			Hides("mainMenu/present/text1");
			Tap("mainMenu/present");
			Wait(1);
			Assert.Equal(50, Values.currency);
			// The video doubles 50 to 100. The next present then counts down from 15:00, and index
			// 2 is saved.
			Tap("currency.present/buttons.action");
			Assert.Contains("[ads] ironsource show rewarded video: watched, reward", Out);
			Wait(1);
			Assert.Equal(100, Values.currency);
			Assert.Equal(100, Saved("values.currency"));
			Assert.Matches("mainMenu/present/text1 \"1(5:00|4:5[0-9])\"", Screen);
			Assert.Equal(2, Saved("present.index"));
		}

		[Fact]
		public void SocialButtonOpensItsLinkAndPaysOnlyTheFirstTime()
		{
			Boot();
			// Only one of the three social buttons is tappable, and the fixed seed decides which;
			// the test finds it on the screen.
			string name = new[] { "facebook", "twitter", "instagram" }.First(n => Screen.Contains("screens.menu/buttons." + n + " [taps]"));
			Shows("screens.menu/buttons." + name + "/background");
			Tap("menu/buttons." + name);
			Assert.Contains("[browser] https://" + (name == "twitter" ? "" : "www.") + name + ".com/", Out);
			Wait(1.5);
			Assert.Equal(50, Values.currency);
			// The first tap pays 50 and saves social.name as 1.
			Assert.Equal(1, Saved("social." + name));
			// The seed is set again before Restart so that the same button is picked. Its
			// highlight is now gone, and a second tap pays nothing.
			UnityEngine.Random.InitState(7);
			Restart();
			Hides("screens.menu/buttons." + name + "/background");
			Tap("menu/buttons." + name);
			Wait(1.5);
			Assert.Equal(50, Values.currency);
		}

		[Fact]
		public void SettingsAreSavedAndLinksOpen()
		{
			Boot(("values.games", 5));
			Tap("menu/buttons.more");
			Wait(1);
			Assert.Equal(State.MORE, C.state);
			Tap("more/buttons.sound");
			Tap("more/buttons.music");
			Tap("more/buttons.vibration");
			// In this run each settings tap saves 1, and switching vibration to that state does
			// not vibrate.
			Assert.Equal(1, Saved("states.sound"));
			Assert.Equal(1, Saved("states.music"));
			Assert.Equal(1, Saved("states.vibration"));
			Assert.DoesNotContain("Vibration.Vibrate(", Out);
			// Tapping vibration again saves 0 and vibrates once through the device plug-in.
			Tap("more/buttons.vibration");
			Wait(0.5);
			Assert.Equal(0, Saved("states.vibration"));
			Assert.Contains("[device] com.quarorio.vibration.Vibration.Vibrate(1)", Out);
			Tap("more/buttons.rate");
			Assert.Contains("[browser] https://play.google.com/store/apps/details?id=com.quarorio.application", Out);
			Tap("more/buttons.instagram");
			Assert.Contains("[browser] https://www.instagram.com/", Out);
			Tap("more/buttons.close");
			Assert.True(Until(() => C.state == State.MENU, 2));
			// The menu's more button shows the extra buttons, one of which opens the privacy
			// policy.
			Tap("game/buttons.more");
			Wait(0.5);
			Tap("game/buttons.policy");
			Assert.Contains("[browser] https://example.com/privacy-policy", Out);
		}

		[Fact]
		public void PurchasesAnswerUnpaidAndLeaderboardsNotSignedIn()
		{
			Boot();
			// Billing is unpaid unless a test sets it, so the no-ads purchase is cancelled and the
			// button stays tappable.
			Tap("game/buttons.noads");
			Wait(2);
			Assert.Contains("[billing] purchase 0: cancelled", Out);
			Shows("screens.game/buttons.noads [taps]");
			Assert.Equal(0, Saved("states.ad"));
			Tap("game/buttons.more");
			Wait(0.5);
			Tap("game/buttons.restore");
			Wait(2);
			Assert.Contains("[billing] restore: nothing to restore", Out);
			Tap("game/buttons.services");
			// The sign-in request is answered not signed in, and the process popup it opens is
			// gone within six seconds.
			Assert.Contains("[signin] sign-in asked: not signed in", Out);
			Wait(6);
			Hides("popups.process");
			Tap("menu/buttons.more");
			Wait(1);
			Tap("more/buttons.ad");
			Wait(2);
			// The more screen's ad button starts the same purchase, so the cancelled line appears
			// twice.
			Assert.Equal(2, Out.Split("[billing] purchase 0: cancelled").Length - 1);
		}

		[Fact]
		public void SkinTileOpensTheSkinUnlockPopupWhichResumesOnClose()
		{
			Boot();
			// The skin tile pauses the game while its popup shows. On a new save, 3 stages remain
			// before the next skin.
			Tap("game/skinElement");
			Wait(1);
			Shows("popups.unlock.skin/texts.title \"UNLOCK NEW SKIN\"");
			Shows("popups.unlock.skin/texts.desc \"Only 3 more stages to unlock\"");
			Assert.True(C.IsPause());
			Tap("unlock.skin/buttons.close");
			Wait(1);
			Hides("popups.unlock.skin");
			Assert.False(C.IsPause());
		}

		[Fact]
		public void AdsAndAnalyticsGoThroughTheirStandIns()
		{
			Boot();
			Assert.Contains("[ads] ironsource init iron.application (banner,rewardedvideo,interstitial)", Out);
			Assert.Contains("[ads] ironsource load banner SMART BOTTOM: shown", Out);
			Assert.Contains("[analytics] firebase event bannerads_show", Out);
			Assert.Contains("[analytics] unity bannerads_show", Out);
			session.Down();
			// Pressing starts a run and hides the banner. Losing it logs song_fail with the level
			// and song, and the revive video logs videoads_finish with the REVIVE reward.
			Assert.Contains("[ads] ironsource hide banner", Out);
			Assert.True(Until(() => C.state == State.REVIVE, 15));
			Assert.Contains("[analytics] firebase event song_fail {level=0, name=first_step.wav", Out);
			Tap("revive/buttons.action");
			Assert.Contains("[analytics] firebase event videoads_finish {reward=REVIVE", Out);
		}

		[Fact]
		public void PostEffectsRenderEveryFrameAndGrayscaleAnimates()
		{
			Boot();
			var camera = C.cameras.main;
			var grayscale = camera.GetComponent<QuaroRio.Post.Grayscale>();
			// Intensity changes gradually: after half a second it lies between 0.1 and 0.5, and
			// after 1.1 seconds it has reached 0.6, which is also set on the material.
			grayscale.Animate(1, 0.6);
			Wait(0.5);
			Assert.InRange(grayscale.intensity, 0.1f, 0.5f);
			Wait(0.6);
			Assert.Equal(0.6f, grayscale.intensity, 3);
			Assert.Equal(0.6f, Material(grayscale).GetFloat("intensity"), 3);
			Assert.Equal(2f, Material(camera.GetComponent<QuaroRio.Post.Bloom>()).GetVector("_Parameter").w, 3);
			var blur = camera.GetComponent<QuaroRio.Post.Blur>();
			Assert.Equal(0f, Material(blur).GetFloat("radius"));
			// A new radius reaches the material on the next rendered frame.
			blur.radius = 0.3f;
			Wait(0.1);
			Assert.Equal(0.3f, Material(blur).GetFloat("radius"), 3);
			// Destroying the effect also destroys its material, and a destroyed UnityEngine.Object
			// converts to false.
			var bloom = Material(camera.GetComponent<QuaroRio.Post.Bloom>());
			UnityEngine.Object.Destroy(camera.GetComponent<QuaroRio.Post.Bloom>());
			Assert.False(bloom);
		}

		static UnityEngine.Material Material(UnityEngine.Component effect)
		{
			// Reads the private instance field named material on the given effect.
			return (UnityEngine.Material) effect.GetType().GetField("material", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(effect);
		}

		[Fact]
		public void Poly2TriTriangulatesAPolygonWithAHole()
		{
			// A 4 by 4 square with a 2 by 2 hole has an area of 16 - 4 = 12, split into 8
			// triangles.
			var square = new Poly2Tri.Polygon(new[] { P(0, 0), P(4, 0), P(4, 4), P(0, 4) });
			square.AddHole(new Poly2Tri.Polygon(new[] { P(1, 1), P(3, 1), P(3, 3), P(1, 3) }));
			Poly2Tri.P2T.Triangulate(square);
			Assert.Equal(8, square.Triangles.Count);
			// Each triangle's area is half the absolute cross product of its two edges from the
			// first point.
			double area = square.Triangles.Sum(t => System.Math.Abs((t.Points[1].X - t.Points[0].X) * (t.Points[2].Y - t.Points[0].Y) - (t.Points[2].X - t.Points[0].X) * (t.Points[1].Y - t.Points[0].Y)) / 2);
			Assert.Equal(12, area, 6);
		}

		static Poly2Tri.PolygonPoint P(double x, double y) => new Poly2Tri.PolygonPoint(x, y);
	}
}
