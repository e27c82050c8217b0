/*
 * Checks the game's rules by calling the counter, store, mission, ad, pool, popup, notification
 * and time methods directly on a booted session, rather than by tapping. The theories pin worked
 * numbers: stage counts against unlocked plates, map_data strings against level segments, ad
 * counters against whether an interstitial shows, and time offsets against hours, minutes and
 * seconds. Several tests change a field on a live object, such as an item's category, an ad
 * counter or a settings value, and then check what the game derives from it. Restart checks what
 * was saved.
 */
using System.Collections.Generic;
using System.Linq;
using QuaroRio.Application;
using QuaroRio.Application.Misc;
using QuaroRio.Application.Popups;
using QuaroRio.Platform;
using Xunit;
using State = QuaroRio.Application.Controller.State;

namespace QuaroRio.Tests
{
	/// <summary>
	/// The rules the jobs rest on, called on the classes of a running session.
	/// </summary>
	public class Rules : Device
	{
		[Theory]
		[InlineData(2, 2, 0, "")]
		[InlineData(3, 0, 1, "1")]
		[InlineData(7, 1, 2, "1,2")]
		[InlineData(12, 0, 0, "0,1,2,3")]
		public void EveryThirdStageUnlocksTheNextPlateOfTheSkin(int stages, int counter, int unlock, string unlocked)
		{
			Boot();
			// Every third stage resets stageCounter and unlocks the next plate. For example, 7
			// stages leave the counter at 1 and the unlock index at 2, with plates 1 and 2
			// unlocked. 12 stages wrap the index back to 0, with plates 0 to 3 unlocked.
			for (int i = 0; i < stages; i++) C.counter.OnStageCounter();
			Assert.Equal(counter, Values.stageCounter);
			Assert.Equal(unlock, Values.plateUnlockIndex);
			Assert.Equal(unlocked, string.Join(",", C.counter.GetUnlockPlateList(0)));
			// In these cases, IsPlateUnlock(5) is true exactly when plate 1 is in the list.
			Assert.Equal(unlocked.Contains('1'), C.counter.IsPlateUnlock(5));
			Restart();
			Assert.Equal(counter, Values.stageCounter);
			Assert.Equal(unlock, Values.plateUnlockIndex);
			// After Restart the chosen plate is the last one unlocked, or 0 when none is.
			Assert.Equal(unlocked.Length > 0 ? unlock : 0, Values.plateIndex);
		}

		[Theory]
		[InlineData(0, false)]
		[InlineData(3, true)]
		[InlineData(10, false)]
		public void ScoreCountsInARunOnlyAndABeatenBestIsAnnouncedOnce(int best, bool announced)
		{
			Boot(("values.score.best", best));
			// A score given outside a run adds nothing.
			C.counter.OnScore(5);
			Assert.Equal(0, Values.score.current);
			// The press starts a run, and after it each OnScore adds.
			session.Down();
			session.Up();
			C.counter.OnScore(5);
			Wait(0.2);
			// A beaten best is announced only when a best already existed: best 3 is beaten by 5,
			// best 0 gives no notice, and best 10 is not beaten. A second score never announces
			// again.
			Assert.Equal(announced, C.controllers.notifications.score.states.create);
			Wait(3);
			C.counter.OnScore(5);
			Wait(0.2);
			Assert.False(C.controllers.notifications.score.states.create);
			Assert.Equal(10, Values.score.current);
			Assert.Equal(System.Math.Max(best, 10), Values.score.best);
		}

		[Fact]
		public void LevelProgressStopsAtItsMaxAndReportsCompletion()
		{
			Boot();
			// The max is 4. Adding 1, then 2, then 5 would reach 8, so progress stops at 4, and
			// only the last call reports completion.
			C.counter.ResetLevelProgress(4);
			Assert.False(C.counter.OnProgress());
			Assert.False(C.counter.OnProgress(2));
			Assert.True(C.counter.OnProgress(5));
			Assert.Equal(4, Values.levelProgress.progress);
			Assert.True(Values.levelProgress.complete);
			Assert.Equal(1f, C.counter.GetLevelProgress());
		}

		[Fact]
		public void CounterValuesAreSavedAndReadBackWithAGameCounted()
		{
			Boot(("values.games", 4));
			// A saved count of 4 reads 5 after Boot. After Save and Restart it reads 7, while the
			// coins and the level come back as set.
			Assert.Equal(5, Values.games);
			C.counter.OnCurrency(70);
			C.counter.OnLevel();
			C.counter.Save();
			Restart();
			Assert.Equal(70, Values.currency);
			Assert.Equal(1, Values.level);
			Assert.Equal(7, Values.games);
			Shows("counter/texts.currency \"70\"");
		}

		[Fact]
		public void StoreCountsItemsByTypeCategoryAndState()
		{
			Boot();
			var store = C.controllers.store;
			// The built-in catalog has six items, five of them songs. One song is unlocked, two
			// unlock by video and two by stage. There are no balls, and the selected skin has
			// index 2002.
			Assert.Equal(6, store.GetItemsCount());
			Assert.Equal(5, store.GetItemsCount(Item.Type.SONG));
			Assert.Equal(1, store.GetItemsCount(Item.Type.SONG, true));
			Assert.Equal(4, store.GetItemsCount(Item.Type.SONG, false));
			Assert.Equal(2, store.GetItemsCount(Item.Type.SONG, Item.Category.VIDEO));
			Assert.Equal(2, store.GetItemsCount(Item.Type.SONG, Item.Category.STAGE, false));
			Assert.Equal(0, store.GetItemsCount(Item.Type.BALL));
			Assert.Equal(0, store.GetCurrentIndex(Item.Type.SONG));
			Assert.Equal(2002, store.GetCurrentIndex(Item.Type.SKIN));
			Assert.Equal(0, store.GetCurrencyItemsCount(Item.Type.NONE));
			Item song = store.GetItemByIndex(Item.Type.SONG, 3);
			(song.category, song.price) = (Item.Category.CURRENCY, 120);
			Assert.Equal(1, store.GetCurrencyItemsCount(Item.Type.SONG));
			Assert.Equal(0, store.GetCurrencyItemsCount(Item.Type.SONG, true));
			C.counter.OnCurrency(120);
			Assert.Equal(1, store.GetCurrencyItemsCount(Item.Type.NONE, true));
		}

		[Fact]
		public void RandomPicksTakeAnyUnlockedItemOrALockedCoinItem()
		{
			Boot();
			var store = C.controllers.store;
			// With only song 0 unlocked, the pick is 0. Once songs 2 and 4 are unlocked, 30 draws
			// from the fixed seed return exactly 0, 2 and 4.
			Assert.Equal(0, store.GetRandomIndex(Item.Type.SONG, true));
			store.GetItemByIndex(Item.Type.SONG, 2).state = Item.State.NORMAL;
			store.GetItemByIndex(Item.Type.SONG, 4).state = Item.State.NORMAL;
			Assert.Equal(new[] { 0, 2, 4 }, Enumerable.Range(0, 30).Select(i => store.GetRandomIndex(Item.Type.SONG, true)).Distinct().OrderBy(i => i));
			// The locked stage items are songs 1 and 3.
			Assert.Contains(store.GetRandomIndex(Item.Category.STAGE, false), new[] { 1, 3 });
			Item song = store.GetItemByIndex(Item.Type.SONG, 3);
			(song.category, song.price) = (Item.Category.CURRENCY, 120);
			Assert.Equal(3, store.GetRandomIndex(Item.Type.SONG));
			C.counter.OnCurrency(200);
			// The random unlock popup buys the coin song: 200 - 120 leaves 80 coins, saved at
			// once, and the popup names Deep Blue.
			C.popups.unlock.random.Show(Item.Type.SONG, () => { });
			Wait(1);
			Assert.Equal(Item.State.NORMAL, song.state);
			Assert.Equal(80, Values.currency);
			Assert.Equal(80, Saved("values.currency"));
			Shows("popups.unlock.random/element3/text \"Deep Blue\"");
		}

		[Theory]
		[InlineData(null, 8, 27, "0", 10)]
		[InlineData("10,0,10; 1,4,0", 1, 11, "0", 10)]
		[InlineData("2, 3-6 ,0", 1, 2, "3,4,5,6", 0)]
		[InlineData("2,1+7+9,15", 1, 2, "1,7,9", 15)]
		[InlineData("2,0; 3,1,5|4,2,0", 2, 3, "1", 5)]
		public void MapDataGivesTheLevelsTheirPlates(string map, int levels, int plates, string ids, int rotate)
		{
			// Without map_data the built-in map has 8 levels, and the first has 27 plates.
			// Segments joined by ; form one level, so 10 and 1 make 11 plates, while | starts
			// another level. An id range 3-6 expands to 3,4,5,6, and 1+7+9 gives those three ids.
			// The last field is the rotation, and in the last case the two-field entry adds no
			// segment. The level progress max matches the first level's total.
			if (map != null) Remote("map_data", map);
			Boot();
			List<LevelSegment> data = C.controllers.challenge.GetLevelData().levels;
			Assert.Equal(levels, data.Count);
			Assert.Equal(plates, data[0].totalCount);
			Assert.Equal(ids, string.Join(",", data[0].segmentItems[0].ids));
			Assert.Equal(rotate, data[0].segmentItems[0].rotate);
			Assert.Equal(plates, Values.levelProgress.max);
		}

		[Theory]
		[InlineData(false, 20, 0, 0, 0, false)]
		[InlineData(false, 31, 0, 0, 0, true)]
		[InlineData(true, 65, 61, 31, 0, true)]
		[InlineData(true, 65, 50, 31, 0, false)]
		[InlineData(true, 65, 61, 20, 0, false)]
		[InlineData(true, 65, 50, 20, 3, true)]
		public void InterstitialShowsAfterTheFirstDelayThenByTimeOrGames(bool shownBefore, int played, int sinceLast, int sinceVideo, int games, bool shows)
		{
			// Until an interstitial has been shown, only play time counts: 20 seconds is too soon
			// and 31 is due. After one has been shown, 61 seconds since the last interstitial
			// shows one if the last video was 31 seconds ago; 50 seconds does not, and neither
			// does a video 20 seconds ago. A games counter reaching 3 shows one even then.
			Boot(("Interstitial.FirstAppLaunch", shownBefore ? 1 : 0));
			Wait(played - 1);
			float now = UnityEngine.Time.unscaledTime;
			(Ad.counters.lastInterstitialTime, Ad.counters.lastRewardedVideoTime, Ad.counters.interstitial) = (now - sinceLast, now - sinceVideo, games - 1);
			bool? result = null;
			var waits = new List<bool>();
			Ad.OnFinish(r => result = r, waits.Add);
			Assert.True(Until(() => result != null, 3));
			Assert.Equal(shows, Out.Contains("[ads] ironsource show interstitial"));
			if (!shows) Assert.False(result);
			// waits gets true and then false around a shown ad, and nothing when no ad shows.
			Assert.Equal(shows ? new[] { true, false } : new bool[0], waits);
			Assert.Null(Ad.actions.interstitial);
			Assert.Equal(shows ? 0 : games, Ad.counters.interstitial);
		}

		[Fact]
		public void ShownInterstitialTellsTheCallerTrue()
		{
			Boot(("Interstitial.FirstAppLaunch", 1));
			var settings = UnityEngine.Object.FindObjectOfType<QuaroRio.Settings>();
			// With rewarded videos not fetched, an interstitial still shows, answers true and
			// leaves the song playing.
			settings.ad.incentivized.fetch = Ad.FetchSettings.NONE;
			C.controllers.songs.source.Play();
			Ad.counters.interstitial = 2;
			bool? result = null;
			Ad.OnFinish(r => result = r);
			Assert.True(Until(() => result != null, 3));
			Assert.Contains("[ads] ironsource show interstitial", Out);
			Assert.True(result);
			Assert.True(C.controllers.songs.source.isPlaying);
			settings.ad.incentivized.fetch = Ad.FetchSettings.FETCH_DYNAMIC;
			Ad.Show(Ad.Type.INCENTIVIZED, r => result = r);
			Wait(0.5);
			Assert.True(C.controllers.songs.source.isPlaying);
			// With interstitials not fetched, OnFinish answers false at once, before any frame
			// passes.
			settings.ad.interstitial.fetch = Ad.FetchSettings.NONE;
			Ad.counters.interstitial = 2;
			result = null;
			Ad.OnFinish(r => result = r);
			Assert.False(result);
		}

		[Fact]
		public void BoughtNoAdsStopsInterstitialsButNotRewardedVideos()
		{
			// Billing is set to paid before Boot, so buying no-ads disables ads and saves
			// states.ad as 1.
			Billing.Store.SetPaidForTest(true);
			Boot();
			Tap("game/buttons.noads");
			Wait(2);
			Assert.Equal(Ad.State.DISABLE, Ad.state);
			Assert.Equal(1, Saved("states.ad"));
			Shows("screens.game/buttons.noads [no taps]");
			Wait(30);
			bool? result = null;
			Ad.OnFinish(r => result = r);
			// Interstitials then answer false at once, even past the thirty-second delay. Rewarded
			// videos still answer true online and false offline.
			Assert.False(result);
			Ad.Show(Ad.Type.INCENTIVIZED, r => result = r);
			Assert.True(result);
			UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.NotReachable;
			Ad.Show(Ad.Type.INCENTIVIZED, r => result = r);
			Assert.False(result);
			Assert.DoesNotContain("show interstitial", Out);
		}

		[Theory]
		[InlineData(Process.Type.PURCHASE, true, "[billing] purchase 0: paid")]
		[InlineData(Process.Type.PURCHASE, false, "[billing] purchase 0: cancelled")]
		[InlineData(Process.Type.PURCHASE_RESTORE, true, "[billing] restore: paid")]
		[InlineData(Process.Type.PURCHASE_RESTORE, false, "[billing] restore: nothing to restore")]
		public void ProcessPopupAnswersWhatTheStoreBilled(Process.Type type, bool paid, string printed)
		{
			Billing.Store.SetPaidForTest(paid);
			Boot();
			var results = new List<bool>();
			C.popups.process.Show(type, results.Add, "0");
			Wait(0.5);
			Shows("popups.process");
			// The popup answers nothing at first. It answers once with what billing returned
			// within the next second, closes on its own within 15 more seconds, and does not
			// answer again.
			Assert.Empty(results);
			Wait(1);
			Assert.Equal(new[] { paid }, results);
			Assert.Contains(printed, Out);
			Wait(15);
			Hides("popups.process");
			Assert.Equal(new[] { paid }, results);
		}

		[Fact]
		public void PoolKeepsItsCreatedNodesFirstAndReusesIdleOnes()
		{
			Boot();
			Pool pool = C.elements.currency;
			// Count and Element cover only the nodes in use, in their order. Destroying b leaves a
			// then c.
			Node a = pool.Create(), b = pool.Create(), c = pool.Create();
			Assert.Equal(3, pool.Count());
			b.Destroy();
			Assert.Equal(2, pool.Count());
			Assert.Equal(new[] { a, c }, new[] { pool.Element(0), pool.Element(1) });
			a.Destroy();
			Assert.Same(c, pool.Element(0));
			// Create reuses an idle node, a or b, so three nodes still exist. Three more creates
			// after c is gone make four nodes in use and grow the pool by one.
			Node d = pool.Create();
			Assert.Contains(d, new[] { a, b });
			Assert.Equal(3, pool.GetElements().Count);
			c.Destroy();
			Assert.Same(d, pool.Element(0));
			Assert.True(d.states.create);
			pool.Create();
			pool.Create();
			pool.Create();
			Assert.Equal(4, pool.GetElements().Count);
			// Clear puts every node out of use but keeps them, and the next Create is the first in
			// order.
			pool.Clear();
			Assert.Equal(0, pool.Count());
			Assert.DoesNotContain(pool.GetElements(), n => n.states.create);
			Assert.Same(pool.Create(), pool.Element(0));
		}

		[Theory]
		[InlineData(1, "Score 15 in one game", 50)]
		[InlineData(2, "Jump 30 times", 50)]
		[InlineData(3, "Boost 3 times", 50)]
		[InlineData(4, "Score 30 in one game", 100)]
		[InlineData(9, "Boost 9 times", 150)]
		public void MissionGoalsAndRewardsGrowEveryThirdMission(int index, string goal, int reward)
		{
			// missions.index is saved zero-based. Goals cycle through score, jumps and boosts.
			// Every third mission the goal grows and the reward rises by 50: mission 4 asks for a
			// score of 30 and pays 100, and mission 9 asks for 9 boosts and pays 150.
			Boot(("missions.index", index - 1));
			Mission mission = C.controllers.mission.GetCurrentMission();
			Assert.Equal(goal, mission.GetDescription());
			Assert.Equal(reward, mission.values.currency);
		}

		[Fact]
		public void JumpsCountAcrossRunsWhileAOneGameScoreStartsAgain()
		{
			Boot(("missions.index", 1));
			session.Down();
			session.Up();
			Wait(3);
			var missions = C.controllers.mission;
			// The saved index 1 makes mission 2, Jump 30 times, current, and the tap at the start
			// made jumps.
			int jumps = missions.GetCurrentMission().values.current;
			Assert.True(jumps > 0);
			missions.OnScore(20);
			Assert.Equal(jumps, missions.GetCurrentMission().values.current);
			// OnFinish saves the progress and one attempt under the one-based number 2.
			missions.OnFinish();
			Assert.Equal(jumps, Saved("missions.2.progress"));
			Assert.Equal(1, Saved("missions.2.attempts"));
			missions.OnGame();
			// Jumps carry over into the next run, so 30 - jumps more complete the mission. That
			// pauses the game and pays 50 within three seconds.
			missions.OnJump(30 - jumps);
			Assert.Equal(Mission.State.COMPLETE, missions.GetCurrentMission().state);
			Assert.True(C.IsPause());
			Wait(3);
			Assert.Equal(50, Values.currency);
			missions.OnFinish();
			// Finishing the completed mission moves on to Boost 3 times and saves index 2.
			Assert.Equal("Boost 3 times", missions.GetCurrentMissionDescription());
			Assert.Equal(2, Saved("missions.index"));
			// A one-game score mission that ends short of its goal is marked reset at OnFinish,
			// and a new one starts again from 0.
			var score = new Mission(C, 1);
			score.OnGame();
			score.OnScore(10);
			score.OnFinish();
			Assert.True(score.reset);
			Assert.Equal(0, new Mission(C, 1).values.start);
		}

		[Fact]
		public void MissionProgressCountsOnlyDuringARun()
		{
			Boot(("missions.index", 1));
			// Jumps outside a run do not count.
			C.controllers.mission.OnJump(5);
			Assert.Equal(0, C.controllers.mission.GetCurrentMission().values.current);
			Assert.Equal(1, C.controllers.mission.GetCompleteMissions());
			C.controllers.mission.SkipMission();
			Assert.Equal(1, C.controllers.mission.GetCompleteMissions());
			// GetCurrentMissionIndex is one-based: saved 1 is mission 2, and skipping moves to 3
			// without adding a completed mission.
			Assert.Equal(3, C.controllers.mission.GetCurrentMissionIndex());
		}

		[Theory]
		[InlineData(3725, 1, 2, 5)]
		[InlineData(59, 0, 0, 59)]
		[InlineData(-61, 0, -1, -1)]
		public void TimesSplitWhatIsLeftIntoHoursMinutesSeconds(int ahead, int hours, int minutes, int seconds)
		{
			// 3725 seconds ahead splits into 1 hour, 2 minutes and 5 seconds. 59 seconds gives
			// seconds only. 61 seconds past gives -1 minute and -1 second with 0 hours.
			int time = Times.Now() + ahead;
			Assert.Equal((hours, minutes, seconds), (Times.HoursLeft(time), Times.MinutesLeft(time), Times.SecondsLeft(time)));
			// Decorate pads a number to two digits.
			Assert.Equal(Times.Decorate(System.Math.Abs(seconds)), System.Math.Abs(seconds).ToString("00"));
		}

		[Theory]
		[InlineData(-25, true)]
		[InlineData(-24, true)]
		[InlineData(-23, false)]
		[InlineData(null, true)]
		public void HoursElapsedSinceASavedTime(int? hoursAgo, bool elapsed)
		{
			// This test has no Boot, so the path is set here to make Storage write into this
			// device's folder.
			UnityEngine.Application.persistentDataPath = data;
			if (hoursAgo != null) Storage.SetInt("t", Times.Now() + Times.Hours(hoursAgo.Value));
			// Exactly 24 hours back or more counts as elapsed, 23 does not, and a key never saved
			// counts as elapsed.
			Assert.Equal(elapsed, Times.HoursElapsedSince("t", 24));
			Assert.Equal("05", Times.Decorate(5));
		}

		[Fact]
		public void SelectingAnItemPutsBackTheSelectedOneOfItsTypeAndIsSaved()
		{
			Boot();
			var store = C.controllers.store;
			Item first = store.GetItemByIndex(Item.Type.SONG, 0), sunrise = store.GetItemByIndex(Item.Type.SONG, 2);
			sunrise.video = 0;
			// Selecting Sunrise puts the first song back to NORMAL and leaves the selected skin
			// alone.
			sunrise.ChangeState(C, Item.State.SELECTED);
			Assert.Equal(Item.State.NORMAL, first.state);
			Assert.Equal(Item.State.SELECTED, store.GetItemByIndex(Item.Type.SKIN, 2002).state);
			// The new state is saved, and after Restart the item keeps its state and video count,
			// and the environment uses song 2.
			Assert.Equal((int) Item.State.SELECTED, Saved("item.SONG.2.state"));
			Restart();
			store = C.controllers.store;
			Assert.Equal(Item.State.SELECTED, store.GetItemByIndex(Item.Type.SONG, 2).state);
			Assert.Equal(0, store.GetItemByIndex(Item.Type.SONG, 2).video);
			Assert.Equal(Item.State.NORMAL, store.GetItemByIndex(Item.Type.SONG, 0).state);
			Assert.Equal(Item.State.LOCKED, store.GetItemByIndex(Item.Type.SONG, 4).state);
			Assert.Equal(2, C.environment.index.song);
		}

		[Fact]
		public void NotificationsShowOneAtATime()
		{
			Boot();
			var notifications = C.controllers.notifications;
			notifications.Show(ControllerNotifications.Type.SCORE);
			Wait(0.2);
			// A second notification waits until the first has gone, which happens within two
			// seconds. Three seconds later none is showing.
			notifications.Show(ControllerNotifications.Type.SKIN);
			Assert.True(notifications.score.states.create);
			Assert.False(notifications.skin.states.create);
			Assert.True(Until(() => notifications.skin.states.create, 2));
			Assert.False(notifications.score.states.create);
			Wait(3);
			Hides("controllers.notifications");
		}
	}
}
