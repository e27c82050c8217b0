/*
 * Keeps the player's run and persistent counters (score, best, currency, games, level, level
 * progress and plate unlocks) in one Values struct, loads them in Reset and writes them back
 * through Storage under the PrefKey names. The controller drives it through state hooks: OnMenu
 * and OnGame call Reset, OnTimeStart snapshots the run so OnTimeFinish and OnTimeFail can report
 * per-run deltas, and OnFinish saves. Every StageCountMax stages, OnStageCounter unlocks the next
 * plate of the current skin. Most mutators end in UpdateData, which refreshes the currency text,
 * the game screen and the level progress display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuaroRio.Application.Entities;
using QuaroRio.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Platform;

using DG.Tweening;
using Object = UnityEngine.Object;

namespace QuaroRio.Application{
	public class Counter : Entity{
		[HideInInspector]
		public Values values;

		[HideInInspector]
		public bool tutorialStart;

		[Header("Game references")]
		public Node currency;
		public Texts texts;
		public DisplayLevelProgress displayLevelProgress;
		public DisplaySkinElement skin;

		/// <summary>
		/// Score and currency taken at OnTimeStart, subtracted in OnTimeFinish and OnTimeFail to
		/// give what this run alone earned.
		/// </summary>
		private int score_start;
		private int currency_start;
		/// <summary>
		/// Set by OnLevel; while true, Reset keeps the current score instead of zeroing it, so
		/// score carries into the next level.
		/// </summary>
		public bool nextLevel;


		/// <summary>
		/// Stages needed per plate unlock; OnStageCounter wraps the counter to zero and unlocks a
		/// plate on reaching it.
		/// </summary>
		public int StageCountMax = 3;

		private class PrefKey{
			public static string best = "values.score.best";
			public static string currency = "values.currency";
			public static string games = "values.games";
			public static string level = "values.level";
			public static string plateIndex = "values.plateIndex";
			/// <summary>
			/// Takes the skin index then the plate index; the key's presence alone marks that plate
			/// unlocked, which IsPlateUnlock and GetUnlockPlateList test with HasKey.
			/// </summary>
			public static string plateUnlock = "skin{0}.plate.{1}";	
			public static string plateIndexUnlock = "skin{0}.plate.unlock";
			public static string stageCounter = "values.stage.counter";
		}

		[System.Serializable]
		public struct Texts{
			public Text currency;
		}

		public struct LevelProgress{
			public int progress;
			public int max;
			public bool complete;
		}

		public struct Score{
			public int current;
			public int best;
			/// <summary>
			/// Set once the best score is passed in this run so OnBest fires only once per run;
			/// Reset clears it.
			/// </summary>
			public bool update;
		}

		public struct Values{
			public Score score;
			public int time;
			public int games;
			public int currency;
			public int playTime;
			public int beginCurrency;

			public int level;
			public LevelProgress levelProgress;

			public int plateIndex;
			public int plateUnlockIndex;
			public int stageCounter;
			public int levelMissing;
		}

		public virtual void ResetLevelProgress(int max){
			values.levelProgress.progress = 0;
			values.levelProgress.max = max;	
			displayLevelProgress.OnUpdateProgress();
		}

		protected override void OnStart(){
			tutorialStart = false;
			// The currency node starts hidden at scale zero until OnMenu grows it.
			Node_Scale.SetScale(currency, 0);
		}

		private void OnPlateIndex(int i = 1){
			values.plateIndex += i;

			// Wraps the index back to zero once it reaches 2147483646, before it is stored.
			values.plateIndex = values.plateIndex % 2147483646;
			Storage.SetInt(PrefKey.plateIndex, values.plateIndex);
		}

		// Menu
		public virtual void OnMenu(){
			// A game's values are saved before Reset reloads them from storage.
			if(controller.state == Controller.State.GAME)
				Save();

			Reset();

			// The increment lands on the total Reset just loaded and reaches storage only at the
			// next Save.
			values.games++;
			values.beginCurrency = values.currency;
			controller.counter.values.levelProgress.complete = false;

			skin.Hide();

			currency.Sequence(new Tween[] {
				Tweener_Scale.Scale(currency, 0.2, 1)
			});
		}

		// Prepare
		public virtual void OnPrepare(){
			skin.Hide();
			displayLevelProgress.Show();

			controller.counter.values.levelProgress.complete = false;
		}

		/// <summary>
		/// Adds value, caps progress at max and returns true once max is reached; for example
		/// progress 2, max 3 and value 5 gives 3 and marks the level complete.
		/// </summary>
		public virtual bool OnProgress(int value = 1){
			values.levelProgress.progress += value;
			values.levelProgress.progress = Math.Min(values.levelProgress.progress, values.levelProgress.max);

			UpdateData();

			if(values.levelProgress.progress >= values.levelProgress.max){
				values.levelProgress.complete = true;

				return true;
			}

			return false;
		}

		public virtual void OnLevel(){
			values.level++;

			values.games++;
			nextLevel = true;

			values.levelMissing = 0;

			Storage.SetInt(PrefKey.level, values.level);
			Storage.Save();

			TrackCounter.UpdateCounter(CountType.lvl, values.level);
			Tracker.LevelEvents.Send(values.level);
		}

		public virtual void OnLevelMissing(){
			values.levelMissing++;
		}

		public virtual float GetLevelProgress(){
			// Multiplying by 1f makes this a float division, so 2 of 4 gives 0.5 rather than 0; a
			// max of zero gives NaN or infinity instead of throwing.
			return 1f * controller.counter.values.levelProgress.progress / controller.counter.values.levelProgress.max;
		}

		// Game
		public virtual void OnGame(){
			Reset();
			controller.counter.OnTimeStart();

			// LevelStart is sent only while the tutorial flag is unset and tutorialStart is true,
			// and clearing tutorialStart keeps it to one send.
			if(!Storage.GetBool("tutorial") && tutorialStart){
				tutorialStart = false;
				Tracker.Events.Send(FireEvent.LevelStart, string.Empty);
			}

			displayLevelProgress.Show();
			skin.Hide();

			values.levelProgress.complete = false;
		}

		public virtual void OnFinish(){
			Save();

			if(values.currency > 0)
				Tracker.CurrencyIncome.Send(CurrencyIncomeType.Freebie, values.currency);

			OnTimeFinish();	

			// The first finish while the tutorial flag is unset sends LevelFinish and then sets
			// the flag, so later finishes skip it.
			if(!Storage.GetBool("tutorial")){
				Tracker.Events.Send(FireEvent.LevelFinish, string.Empty);
				Storage.SetBool("tutorial", true);
			}

			skin.Show();
			skin.OnUpdateData(true);
		}

		public virtual void OnRevive(){}

		// Store
		public virtual void OnStore(){}

		// Rent
		public virtual void OnRent(){}

		// More
		public virtual void OnMore(){}

		// Wheel
		public virtual void OnWheel(){}

		// Capture
		public virtual void OnCapture(){}

		// Promotion
		public virtual void OnPromotion(){}

		// Counters
		public virtual void OnScore(int value = 1){
			if(controller.state != Controller.State.GAME)
				return;

			values.score.current += value;

			// Compared against the old best before it is raised, and the update flag limits OnBest
			// to once per run; best 10 with current 10 plus 1 gives 11, calls OnBest, then sets
			// best to 11.
			if(!values.score.update && values.score.current > values.score.best){
				OnBest();
			}

			values.score.best = Math.Max(values.score.current, values.score.best);	

			UpdateData();
		}

		public virtual void OnCurrency(int value = 1){
			values.currency += value;

			// Pulses the currency node up to 1.1 and back to 1, 0.1 each way.
			currency.Sequence(new Tween[] {
				Tweener_Scale.Scale(currency, 0.1, 1.1).SetEase(Ease.OutSine),
				Tweener_Scale.Scale(currency, 0.1, 1).SetEase(Ease.InSine),
			});

			UpdateData();
		}

		// Time
		public virtual void OnTimeStart(){
			values.time = Times.Now();

			currency_start = values.currency;
			score_start = values.score.current;
		}

		public virtual void OnTimeFinish(){
			string filename = controller.controllers.songs.GetCurrentLevel().filename;
			int id = controller.controllers.songs.GetCurrentLevel().id;
			string unlockType = controller.controllers.songs.GetCurrentLevel().unlockType;

			int time = Times.Now() - values.time;
			int scoreCount = values.score.current - score_start;
			int coinsCount = values.currency - currency_start; 

			Tracker.SongEvents.SongResult(id.ToString(), filename, unlockType, time.ToString(), scoreCount.ToString(), 
				coinsCount.ToString());

			values.playTime = Times.Now() - values.time;
		}

		public virtual void OnTimeFail(){
			string filename = controller.controllers.songs.GetCurrentLevel().filename;
			int id = controller.controllers.songs.GetCurrentLevel().id;
			string unlockType = controller.controllers.songs.GetCurrentLevel().unlockType;


			int scoreCount = values.score.current - score_start;
			int time = Times.Now() - values.time;
			Plate currentPlate = controller.character.GetPlate();
			string gimmikId = string.Empty;

			if(currentPlate != null) gimmikId = currentPlate.name;

			Tracker.SongEvents.SongFail(id.ToString(), filename, unlockType, time.ToString(), "Fail", gimmikId, 
				scoreCount.ToString());
		}

		// Computer methods
		public virtual void OnLose(){
			OnTimeFail();
			UpdateData();
		}

		protected virtual void OnBest(){
			values.score.update = true;

			// OnScore calls this before raising best, so best is still the old value here; a first
			// score from a best of zero sets the flag without the environment's best effect.
			if(values.score.best > 0){
				controller.environment.OnBest();
			}
		}

		public virtual void Reset(){
			controller.environment.UpdateIndexes();

			values.score.update = false;
			values.levelProgress.complete = false;

			if(!nextLevel)
				values.score.current = 0;

			// Upgrade data
			if(CryptoPlayerPrefs.HasKey(PrefKey.level)){
				values.score.best = CryptoPlayerPrefs.GetInt(PrefKey.best);
				values.currency = CryptoPlayerPrefs.GetInt(PrefKey.currency);
				values.games = CryptoPlayerPrefs.GetInt(PrefKey.games);	
				values.level = CryptoPlayerPrefs.GetInt(PrefKey.level);

				values.plateIndex = CryptoPlayerPrefs.GetInt(PrefKey.plateIndex);
				// The moved values are written to Storage at once, before the old store is cleared.
				Storage.SetInt(PrefKey.plateIndex, values.plateIndex);
				Storage.SetInt(PrefKey.best, values.score.best);
				Storage.SetInt(PrefKey.currency, values.currency);
				Storage.SetInt(PrefKey.games, values.games);
				Storage.SetInt(PrefKey.level, values.level);

				CryptoPlayerPrefs.DeleteAll();
			}

			else{
				values.score.best = Storage.GetInt(PrefKey.best);
				values.currency = Storage.GetInt(PrefKey.currency);
				values.games = Storage.GetInt(PrefKey.games);	
				values.level = Storage.GetInt(PrefKey.level);
			}

			// Additional data
			values.plateUnlockIndex = Storage.GetInt(string.Format(PrefKey.plateIndexUnlock, controller.environment.GetSkinIndex()));
			values.stageCounter = Storage.GetInt(PrefKey.stageCounter);
			values.plateIndex = Storage.GetInt(PrefKey.plateIndex);
			UpdateData();
		}

		private void OnPlateUnlock(){
			values.plateUnlockIndex += 1;
			// Wraps around the skin's plate count, so with 5 plates an index of 4 becomes 0; the
			// newly unlocked plate also becomes the selected one.
			values.plateUnlockIndex %= controller.environment.GetCurrentSkin().plates;
			values.plateIndex = values.plateUnlockIndex;

			Storage.SetInt(string.Format(PrefKey.plateIndexUnlock, controller.environment.GetSkinIndex()), values.plateUnlockIndex);
			Storage.SetInt(string.Format(PrefKey.plateUnlock, controller.environment.GetSkinIndex(), values.plateUnlockIndex), values.plateUnlockIndex);
			Storage.SetInt(PrefKey.plateIndex, values.plateIndex);
		}

		/// <summary>
		/// Unlike OnStageCounter this counts no stage; it only applies a rollover already due, then
		/// saves.
		/// </summary>
		public void UpdateStageCounter(){
			if(values.stageCounter >= StageCountMax){
				values.stageCounter = 0;

				OnPlateUnlock();
			}

			Storage.SetInt(PrefKey.stageCounter, values.stageCounter);
			Save();
		}

		/// <summary>
		/// With StageCountMax 3, calls take the counter to 1, 2 and then 3, which resets it to 0
		/// and unlocks a plate, so the unlocking call returns 0.
		/// </summary>
		public int OnStageCounter(){
			values.stageCounter++;

			if(values.stageCounter >= StageCountMax){
				values.stageCounter = 0;

				OnPlateUnlock();
			}

			Storage.SetInt(PrefKey.stageCounter, values.stageCounter);
			Save();

			return values.stageCounter;
		}

		public virtual int GetPlateUnlock(){
			return Storage.GetInt(string.Format(PrefKey.plateUnlock, controller.environment.GetSkinIndex(), values.plateUnlockIndex));
		}

		public bool IsPlateUnlock(int index){
			// The index is wrapped by the current skin's plate count, so with 5 plates index 7
			// checks plate 2.
			return Storage.HasKey(string.Format(PrefKey.plateUnlock, controller.environment.GetSkinIndex(), index % controller.environment.GetCurrentSkin().plates));
		}

		public virtual List<int> GetUnlockPlateList(int skinIndex){
			List<int> indexes = new List<int>();

			// Plate counts come from Elements.skinPool, so skinIndex must be a valid index into
			// it.
			for(int i = 0; i < controller.elements.skinPool[skinIndex].plates; i++){
				if(Storage.HasKey(string.Format(PrefKey.plateUnlock, skinIndex, i))){
					indexes.Add(i);
				}
			}

			return indexes;
		}

		/// <summary>
		/// Scratch list reused by GetRandomPlateUnlock and cleared at the start of each call.
		/// </summary>
		List<int> otherPlates = new List<int>();

		/// <summary>
		/// Picks an unlocked plate of the current skin other than plateIndex; if there is none,
		/// plateIndex itself is returned.
		/// </summary>
		public virtual int GetRandomPlateUnlock(){
			int result = values.plateIndex;

			otherPlates.Clear();

			List<int> indexes = GetUnlockPlateList(controller.environment.GetSkinIndex());
			if(indexes.Count > 0){
				foreach(int i in indexes){
					if(i != values.plateIndex){
						otherPlates.Add(i);
					}
				}
					
				if(otherPlates.Count > 0){
					List_Shuffle.Shuffle(otherPlates);

					result = otherPlates.Random();
				}
			}

			return result;
		}
			
		public virtual int GetUnlockPlateCount(){
			return GetUnlockPlateList(controller.environment.GetSkinIndex()).Count;
		}

		// Storage methods
		public virtual void Save(){
			// Writes the counters Reset loads, then flushes once with Storage.Save.
			Storage.SetInt(PrefKey.plateIndex, values.plateIndex);
			Storage.SetInt(string.Format(PrefKey.plateIndexUnlock, controller.environment.GetSkinIndex()), values.plateUnlockIndex);
			Storage.SetInt(PrefKey.stageCounter, values.stageCounter);

			Storage.SetInt(PrefKey.best, values.score.best);
			Storage.SetInt(PrefKey.currency, values.currency);
			Storage.SetInt(PrefKey.games, values.games);

			Storage.SetInt(PrefKey.level, values.level);	
	
			Storage.Save();
		}

		// Update methods
		public virtual void UpdateMenu(){}
		public virtual void UpdatePrepare(){}

		public virtual void UpdateGame(){
			if(controller.IsPause()){
				return;
			}
		}

		public virtual void UpdateFinish(){}
		public virtual void UpdateRevive(){}
		public virtual void UpdateStore(){}
		public virtual void UpdateRent(){}
		public virtual void UpdateMore(){}
		public virtual void UpdateWheel(){}
		public virtual void UpdateCapture(){}
		public virtual void UpdatePromotion(){}

		public virtual void UpdateData(){
			texts.currency.SetData(values.currency);
			controller.screens.game.UpdateData();

			displayLevelProgress.OnUpdateProgress();
		}
	}
}
