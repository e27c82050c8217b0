/*
 * Switches a button between two visuals by comparing the stored "wheel.time" with the current
 * time. OnCreate picks the first state. Each Update then re-checks the time, but only the test for
 * leaving the current state runs. ChangeState is the one place the visuals change: it clears both
 * nodes and creates the one for the new state, and it does nothing when the state is unchanged.
 */
using System;

using DG.Tweening;
using UnityEngine;

namespace QuaroRio.Application.Misc.Buttons
{
    using Math = QuaroRio.Core.Math;

    using Action = QuaroRio.Entities.Action;
    using Storage = QuaroRio.Core.Storage.Local;
    using Times = QuaroRio.Misc.Times;

    using Button = QuaroRio.Entities.Button;

    /// <summary>
    /// Shows whether the spin wheel is available. It is available once the stored wheel.time is at
    /// or before now.
    /// </summary>
    public class Wheel : Button
    {
        public enum State
        {
            /// <summary>
            /// NONE has no visual and Update ignores it; its only use is to make the first
            /// ChangeState call from OnCreate differ from the current state.
            /// </summary>
            NONE
        ,    ENABLE
        ,    DISABLE
        }

        [Header("Entity references")]
        public Controller controller;

        [Header("Wheel references")]
        public Node stateEnable;
        public Node stateDisable;

        protected State state;
        #region [Main]
        protected override void OnCreate()
        {
            base.OnCreate();

            // The state is cleared first so that ChangeState always builds the visuals, even when
            // the stored state matches.
            state = State.NONE;
            if (Storage.GetInt("wheel.time") - Times.Now() <= 0)
            {
                ChangeState(State.ENABLE);
            }
            else ChangeState(State.DISABLE);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
        #region [On State]
        protected virtual void OnEnabled()
        {
            stateEnable.Create();
        }
        protected virtual void OnDisabled()
        {
            stateDisable.Create();
        }
        /// <summary>
        /// Both visuals are destroyed before the new one is created, so only one is ever shown.
        /// </summary>
        protected virtual void OnStateChanged()
        {
            stateEnable.Destroy();
            stateDisable.Destroy();
        }
        #endregion
        #region [Utilities]
        protected virtual void ChangeState(State state)
        {
            // The parameter shadows the field, so this.state is the stored state and state is the
            // requested one.
            if(this.state != state)
            {
                this.state = state;
                OnStateChanged();
                switch (this.state)
                {
                    case State.ENABLE:
                        OnEnabled();
                        break;
                    case State.DISABLE:
                        OnDisabled();
                        break;
                }
            }
        }
        #endregion
        #region [Main State]
        protected virtual void UpdateEnable()
        {
            // The stored value minus now is the time left; for example, stored 1000 and now 990
            // gives 10, which is above zero, so the wheel goes back to disabled.
            if(Storage.GetInt("wheel.time") - Times.Now() > 0)
            {
                ChangeState(State.DISABLE);
            }
        }
        protected virtual void UpdateDisable()
        {
            if(Storage.GetInt("wheel.time") - Times.Now() <= 0)
            {
                ChangeState(State.ENABLE);
            }
        }
        #endregion
        #region [Main]
        protected override void Update()
        {
            base.Update();

            // The switch happens on the first frame the time crosses the stored value, in either
            // direction.
            switch(state)
            {
                case State.ENABLE:
                    UpdateEnable();
                    break;
                case State.DISABLE:
                    UpdateDisable();
                    break;
            }
        }
        #endregion
    }
}
