namespace QuaroRio.Application
{
    /// <summary>
    /// One mission of an endless list. In turn the missions ask for a score in one game, a number
    /// of jumps or a number of boosts; goal and reward grow every three missions. Attempts and the
    /// progress of the runs before are saved under the mission index. No coin mission is dealt, as
    /// a run earns no coins.
    /// </summary>
    public class Mission
    {
        public enum State
        {
            NONE,
            COMPLETE
        }

        /// <summary>
        /// start is the progress before the current run, current what the run added, complete the
        /// goal and currency the reward.
        /// </summary>
        [System.Serializable]
        public struct Values
        {
            public int currency;
            public int attempts;
            public int start;
            public int current;
            public int complete;
        }

        protected enum Goal
        {
            SCORE,
            JUMP,
            BOOST,
            CURRENCY
        }

        public int index;
        public State state;
        public Values values;
        /// <summary>
        /// Set when a run ends short of a one-game goal, whose progress then goes back to zero.
        /// </summary>
        public bool reset;

        protected Controller controller;
        protected Goal goal;

        /// <summary>
        /// Missions start at 1: mission 4 asks for twice the score of mission 1.
        /// </summary>
        public Mission(Controller controller, int index)
        {
            this.controller = controller;
            this.index = index;

            int level = 1 + (index - 1) / 3;
            goal = (Goal)((index - 1) % 3);
            values.complete = new int[] { 15, 30, 3 }[(int)goal] * level;
            values.currency = 50 * level;
            values.attempts = Storage.GetInt(GetKey("attempts"));
            values.start = Storage.GetInt(GetKey("progress"));
        }

        public virtual void OnGame()
        {
            reset = false;
            values.start = Storage.GetInt(GetKey("progress"));
            values.current = 0;
            values.attempts++;
            Storage.SetInt(GetKey("attempts"), values.attempts);
            Storage.Save();
        }

        /// <summary>
        /// A one-game goal not reached starts again from zero, and start keeps what the run got for
        /// the progress bar to run down from; other progress is saved for the next runs.
        /// </summary>
        public virtual void OnFinish()
        {
            if (state == State.COMPLETE) return;

            if (goal == Goal.SCORE)
            {
                reset = true;
                values.start = values.current;
                values.current = 0;
            }
            else
            {
                Storage.SetInt(GetKey("progress"), values.start + values.current);
                Storage.Save();
            }
        }

        public virtual void OnRevive() { }
        public virtual void OnStore() { }
        public virtual void OnRent() { }
        public virtual void OnMore() { }
        public virtual void OnWheel() { }
        public virtual void OnCapture() { }
        public virtual void OnPromotion() { }

        public virtual void OnCurrency(int value) { OnProgress(Goal.CURRENCY, value); }
        public virtual void OnScore(int value) { OnProgress(Goal.SCORE, value); }
        public virtual void OnJump(int value) { OnProgress(Goal.JUMP, value); }
        public virtual void OnBoost(int value) { OnProgress(Goal.BOOST, value); }

        /// <summary>
        /// Reaching the goal shows the mission banner, pauses the run and opens the reward popup,
        /// whose close ends the run through FINISH: ControllerMissions moves on to the next mission
        /// there, and the finish resumes the game. The game screen is hidden as a lost run hides
        /// it, so the menu after the finish is built anew.
        /// </summary>
        protected virtual void OnProgress(Goal goal, int value)
        {
            if (goal != this.goal || state == State.COMPLETE) return;

            values.current += value;

            if (values.start + values.current >= values.complete)
            {
                state = State.COMPLETE;
                controller.environment.OnMissionComplete();
                controller.SetPause(true);
                controller.environment.OnPause(false);
                controller.screens.game.Hide();
                controller.popups.currency.mission.Show();
            }
        }

        public virtual int GetIndex()
        {
            return index;
        }

        public virtual string GetDescription()
        {
            switch (goal)
            {
                case Goal.SCORE: return "Score " + values.complete + " in one game";
                case Goal.JUMP: return "Jump " + values.complete + " times";
                default: return "Boost " + values.complete + " times";
            }
        }

        protected virtual string GetKey(string name)
        {
            return "missions." + index + "." + name;
        }
    }
}
