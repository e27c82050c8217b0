using System;
using UnityEngine;
using QuaroRio.Application.Entities;
using QuaroRio.Platform;

namespace QuaroRio.Application
{
    using QuaroRio.Application.Screens;
    using QuaroRio.Application.Popups;

    /// <summary>
    /// Owns the game state: each change records the state left in previousState, runs the
    /// environment hook of the new state plus the hooks the environment does not fan out, and
    /// every frame runs the environment update of the current state.
    /// </summary>
    public class Controller : Node
    {
        public enum State
        {
            NONE,
            MENU,
            PREPARE,
            GAME,
            FINISH,
            REVIVE,
            STORE,
            SONG,
            RENT,
            MORE,
            WHEEL,
            CAPTURE,
            PROMOTION
        }

        [HideInInspector]
        public State state;
        [HideInInspector]
        public State previousState;

        [Header("Controller references")]
        public Environment environment;
        public Generator generator;
        public Character character;
        public Control control;
        public Counter counter;
        public Elements elements;

        public Screens screens;
        [Serializable]
        public struct Screens
        {
            public Menu menu;
            public Prepare prepare;
            public Game game;
            public Finish finish;
            public Revive revive;
            public Store store;
            public Rent rent;
            public More more;
            public Wheel wheel;
            public Capture capture;
            public Promotion promotion;
        }

        public Popups popups;
        [Serializable]
        public struct Popups
        {
            public Process process;
            public Pause pause;
            public Currency currency;
            public Unlock unlock;
        }
        [Serializable]
        public struct Currency
        {
            public CurrencyPromotion promotion;
            public CurrencyPresent present;
            public CurrencyMission mission;
        }
        [Serializable]
        public struct Unlock
        {
            public UnlockIndex index;
            public UnlockRandom random;
            public UnlockSkin skin;
        }

        public Controllers controllers;
        [Serializable]
        public struct Controllers
        {
            public ControllerStore store;
            public ControllerSongs songs;
            public ControllerMissions mission;
            public ControllerChallenge challenge;
            public ControllerNotifications notifications;
            public ControllerApplications applications;
        }

        public Cameras cameras;
        [Serializable]
        public struct Cameras
        {
            public Node main;
            public Node parent;
        }

        protected bool pause;

        /// <summary>
        /// Runs before the first frame, once every scene object is awake: the store, level and
        /// store list data are built and the ads connected before the first state. A due daily
        /// reward is entered from the menu, whose screen steps aside for it, because the promotion
        /// closes back to the menu only when it was not entered from NONE.
        /// </summary>
        protected void Start()
        {
            controllers.store.LoadData();
            controllers.challenge.buildLevelData();
            screens.store.OnContent();
            Ad.Connect();

            ChangeState(State.MENU);

            if (screens.promotion.State())
            {
                screens.menu.Hide(() =>
                {
                    ChangeState(State.PROMOTION);
                });
            }
        }

        /// <summary>
        /// NONE has no scene of its own: it leads back to the menu, with previousState telling the
        /// menu which state was left. A change to the current state is skipped. Callers only pass
        /// a delay of 0, so the change always runs at once.
        /// </summary>
        public virtual void ChangeState(State state, float delay = 0)
        {
            if (state == State.NONE)
            {
                state = State.MENU;
            }

            if (this.state == state)
            {
                return;
            }

            previousState = this.state;
            this.state = state;

            switch (state)
            {
                case State.MENU:
                    // The counter follows the environment so that the game count and begin
                    // currency it sets survive the counter reset of Environment.OnGame.
                    environment.OnMenu();
                    generator.OnMenu();
                    counter.OnMenu();
                    screens.menu.Show();
                    Ad.OnMenu();
                    break;
                case State.PREPARE:
                    environment.OnPrepare();
                    generator.OnPrepare();
                    counter.OnPrepare();
                    screens.prepare.Show();
                    break;
                case State.GAME:
                    environment.OnGame();
                    controllers.songs.OnGame();
                    // A revive continues the run it interrupted, so it starts no new mission
                    // attempt.
                    if (previousState != State.REVIVE)
                    {
                        controllers.mission.OnGame();
                    }
                    break;
                case State.FINISH:
                    // The mission closes only when a run ends, not when the finish screen passes
                    // through FINISH a second time. The generator resets after the finish screen
                    // has read the level progress.
                    if (previousState == State.GAME || previousState == State.REVIVE)
                    {
                        controllers.mission.OnFinish();
                    }
                    environment.OnFinish();
                    generator.OnFinish();
                    break;
                case State.REVIVE:
                    environment.OnRevive();
                    break;
                case State.STORE:
                    environment.OnStore();
                    break;
                case State.SONG:
                    environment.OnSong();
                    break;
                case State.RENT:
                    environment.OnRent();
                    screens.rent.Show();
                    break;
                case State.MORE:
                    environment.OnMore();
                    break;
                case State.WHEEL:
                    environment.OnWheel();
                    break;
                case State.CAPTURE:
                    environment.OnCapture();
                    break;
                case State.PROMOTION:
                    environment.OnPromotion();
                    break;
            }
        }

        protected override void Update()
        {
            base.Update();

            switch (state)
            {
                case State.MENU:
                    environment.UpdateMenu();
                    break;
                case State.PREPARE:
                    environment.UpdatePrepare();
                    break;
                case State.GAME:
                    environment.UpdateGame();
                    break;
                case State.FINISH:
                    environment.UpdateFinish();
                    break;
                case State.REVIVE:
                    environment.UpdateRevive();
                    break;
                case State.STORE:
                    environment.UpdateStore();
                    break;
                case State.SONG:
                    environment.UpdateSong();
                    break;
                case State.RENT:
                    environment.UpdateRent();
                    break;
                case State.MORE:
                    environment.UpdateMore();
                    break;
                case State.WHEEL:
                    environment.UpdateWheel();
                    break;
                case State.CAPTURE:
                    environment.UpdateCapture();
                    break;
                case State.PROMOTION:
                    environment.UpdatePromotion();
                    break;
            }
        }

        /// <summary>
        /// The flag is raised first, so the environment hook already reads the game as paused.
        /// </summary>
        public virtual void Pause()
        {
            pause = true;
            popups.pause.Show();
            environment.OnPause();
        }

        public virtual void Resume()
        {
            pause = false;
            environment.OnResume();
        }

        public virtual bool IsPause()
        {
            return pause;
        }

        /// <summary>
        /// Sets the flag alone, for callers that have paused the environment themselves.
        /// </summary>
        public virtual void SetPause(bool pause)
        {
            this.pause = pause;
        }

        /// <summary>
        /// Called from Environment.Reset: a new run starts with the camera shake of a lost run
        /// stopped.
        /// </summary>
        public virtual void Reset()
        {
            cameras.main.StopTweens();
        }

        /// <summary>
        /// Stands in for the network interstitial when the remote parameter asks for the game's
        /// own cross-promotion. The game has none to show, so the result is false at once.
        /// </summary>
        public virtual void ShowCpro(int index, Action<bool> action)
        {
            action(false);
        }

        public virtual float GetLevelProgress()
        {
            return counter.GetLevelProgress();
        }

        public virtual string GetScreenName()
        {
            return state.ToString();
        }

        public virtual int GetPlayTime()
        {
            return counter.values.playTime;
        }

        public virtual int GetCurrency()
        {
            return counter.values.currency;
        }

        public virtual int GetBeginCurrency()
        {
            return counter.values.beginCurrency;
        }

        public virtual float GetWidth()
        {
            return UnityEngine.Screen.width;
        }

        public virtual float GetHeight()
        {
            return UnityEngine.Screen.height;
        }
    }
}
