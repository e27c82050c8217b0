/*
 * Tracks the player's current mission and the number of skipped missions, and persists both
 * through Storage. OnStart must run first: it restores the skip count and builds the Mission from
 * the stored index plus one, and mission is null until then. Game events are forwarded to the
 * mission, but currency, score, jump and boost are forwarded only while the controller is in the
 * GAME state. A finished mission that reports COMPLETE moves on to the next one, which is saved at
 * once.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;

namespace QuaroRio.Application {

	public class ControllerMissions : Entity {

        protected Mission mission;

        protected int skipped;

		public ControllerMissions() { }

        protected override void OnStart() {
			base.OnStart();
            skipped = Storage.GetInt("missions.skipped");
			// The stored value is the index minus one (see Save), so a stored 0 starts mission 1.
			mission = new Mission (controller, Storage.GetInt("missions.index") + 1);
        }

        public virtual void OnGame () {
            mission.OnGame();
        }

        public virtual void OnFinish () {
            mission.OnFinish();
            // Only COMPLETE advances; any other state keeps the same mission for the next run.
            switch (mission.state) {
                case Mission.State.COMPLETE: {
                    NextMission();
                    break;
                }
            }
        }

        public virtual void OnRevive () {
            mission.OnRevive();
        }

        public virtual void OnStore () {
            mission.OnStore();
        }

        public virtual void OnRent () {
            mission.OnRent();
        }

        public virtual void OnMore () {
            mission.OnMore();
        }

		public virtual void OnWheel () {
			mission.OnWheel();
		}

		public virtual void OnCapture() {
			mission.OnCapture();
		}

		public virtual void OnPromotion() {
			mission.OnPromotion();
		}

        public virtual void OnCurrency (int value = 1) {
            switch (controller.state) {
                case Controller.State.GAME: {
                        mission.OnCurrency(value);
	                    break;
                    }
             }
        }

        public virtual void OnScore (int value = 1) {
            switch (controller.state) {
                case Controller.State.GAME: {
                        mission.OnScore(value);
	                    break;
                    }
             }
        }

        public virtual void OnJump (int value = 1) {
            switch (controller.state) {
                case Controller.State.GAME: {
                        mission.OnJump(value);
                        break;
                   }
            }
        }

		public virtual void OnBoost(int value = 1) {
			switch (controller.state) {
				case Controller.State.GAME: {
						mission.OnBoost(value);
						break;
				}
			}
		}

        public virtual void NextMission () {
            // Each advance builds a fresh Mission one index higher and saves immediately.
            mission = new Mission(controller, mission.index + 1);
            Save();
        }

        public virtual void SkipMission () {
            // The skip is counted before NextMission so that the Save inside it writes the new
            // skip count.
            skipped ++;
            NextMission();
        }

        protected virtual void Save () {
            // Writes the index minus one, which the + 1 in OnStart undoes.
            Storage.SetInt("missions.index", GetCurrentMissionIndex() - 1);
            Storage.SetInt("missions.skipped", skipped);
            Storage.Save();
        }

        public virtual Mission GetCurrentMission () {
            return mission;
        }

        public virtual int GetCurrentMissionIndex () {
            return mission.GetIndex();
        }

        public virtual string GetCurrentMissionDescription () {
            return mission.GetDescription();
        }

        public virtual int GetCompleteMissions () {
            // Skipped missions are passed but not completed: at index 5 with 1 skip, 5 - 1 - 1 = 3
            // completed.
            return mission.GetIndex() - skipped - 1;
        }
    }
}
