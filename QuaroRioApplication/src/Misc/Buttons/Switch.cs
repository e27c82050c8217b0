/*
 * Keeps a toggle's look in line with its state field: ChangeState(State, bool) stores a new state
 * and runs OnEnabled or OnDisabled, either animating over 0.1 seconds or jumping straight to the
 * end values. A tap calls the bool overload with animation on, which flips between ENABLE and
 * DISABLE. text1 is the label kept for ENABLE and text2 the one kept for DISABLE; each path
 * creates the one it needs and destroys the other.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI; 

namespace QuaroRio.Application.Misc.Buttons
{   
    using Math = QuaroRio.Core.Math;

    using Action = QuaroRio.Entities.Action;
    using Storage = QuaroRio.Core.Storage.Local;
    using Times = QuaroRio.Misc.Times;
    using Text = QuaroRio.Entities.Text;

    using UI = UnityEngine.UI;

    using Button = QuaroRio.Entities.Button;

    /// <summary>
    /// Two-state toggle. The knob moves to x 40 when enabled and x -45 when disabled, and the
    /// button turns orange or grey.
    /// </summary>
    public class Switch : Button
    {
        public enum State
        {
            NONE
        ,    ENABLE
        ,    DISABLE
        }

        [Header("Switch references")]
        public Node element;
        public Text text1;
        public Text text2;
        /// <summary>
        /// Assigning this field directly, as the Inspector does, runs no visuals; only a
        /// ChangeState call to a different value updates the knob, colour and labels.
        /// </summary>
        public State state;

        #region [Main]
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
        #region [On State]
        /// <summary>
        /// On the animated path StopTweens is called on the button, the knob and each label before
        /// its new sequence is started, and every tween lasts 0.1 seconds.
        /// </summary>
        protected virtual void OnEnabled(bool animation)
        {
            if (animation) // Animated state
            {
                StopTweens();
                Sequence(
                    Tweener_Color.Color(this, 0.1, 0.9176470588235294, 0.6431372549019608, 0, 1)
                );

                element.StopTweens();
                element.Sequence(
                    Tweener_Move.Move(element, 0.1, 40, 0, 0)
                );

                // text1 is created again first, since the disabled path destroys it, then faded in
                // from 0.
                text1.Create();
                text1.StopTweens();

                Node_Color.SetFade(text1, 0);
                text1.Sequence(
                    Tweener_Color.Fade(text1, 0.1, 1),
                    Tweener_Misc.Finish(text1, () => { })
                );
                    
                // text2 fades out and is destroyed only when its fade finishes.
                text2.StopTweens();
                text2.Sequence(
                    Tweener_Color.Fade(text2, 0.1, 0),
                    Tweener_Misc.Finish(text2, () =>
                    {
                        text2.Destroy();
                    })
                );
            }
            else
            {
                // Without animation every end value is set in the same frame and no tweens are
                // started.
                Node_Position.SetPosition(element, 40, 0);
                text1.Create();
                Node_Color.SetFade(text1, 1);

                text2.Destroy();

                Node_Color.SetColor(this, 0.9176470588235294, 0.6431372549019608, 0, 1);
            }
        }
        /// <summary>
        /// Mirrors OnEnabled with the label roles swapped: text2 is created and faded in, text1
        /// fades out and is destroyed, and the knob goes to x -45.
        /// </summary>
        protected virtual void OnDisabled(bool animation)
        {
            if (animation)
            {
                StopTweens();
                Sequence(
                    Tweener_Color.Color(this, 0.1, 0.48627450980392156, 0.48627450980392156, 0.48627450980392156, 1)
                );

                element.StopTweens();
                element.Sequence(
                    Tweener_Move.Move(element, 0.1, -45, 0, 0)
                );
                    
                text2.Create();
                text2.StopTweens();

                Node_Color.SetFade(text2, 0);
                text2.Sequence(
                    Tweener_Color.Fade(text2, 0.1, 1),
                    Tweener_Misc.Finish(text2, () => { })
                );
                
                text1.StopTweens();
                text1.Sequence(
                    Tweener_Color.Fade(text1, 0.1, 0),
                    Tweener_Misc.Finish(text1, () =>
                    {
                        text1.Destroy();
                    })
                );
            }
            else
            {
                // Same instant path as in OnEnabled, ending on the grey colour with text1
                // destroyed.
                Node_Position.SetPosition(element, -45, 0);
                text2.Create();
                Node_Color.SetFade(text2, 1);
                text1.Destroy();

                Node_Color.SetColor(this, 0.48627450980392156, 0.48627450980392156, 0.48627450980392156, 1);
            }
        }
        #endregion
        #region [On Pointer]
        /// <summary>
        /// Toggling happens before the base click handling, so the base handler already sees the
        /// new state.
        /// </summary>
        protected override void OnPointerClick()
        {
            ChangeState(true);

            base.OnPointerClick();
        }
        #endregion
        #region [Utilities]
        /// <summary>
        /// Does nothing when the state is unchanged. Setting NONE changes the field but runs no
        /// visuals.
        /// </summary>
        public virtual void ChangeState(State state, bool animation = false)
        {
            if(this.state != state)
            {
                this.state = state;
                switch(this.state)
                {
                    case State.ENABLE:
                        OnEnabled(animation);
                        break;
                    case State.DISABLE:
                        OnDisabled(animation);
                        break;
                }
            }
        }
        /// <summary>
        /// Only flips between ENABLE and DISABLE; in NONE a click has no effect.
        /// </summary>
        public virtual void ChangeState(bool animation)
        {
            // OnPointerClick passes true, so taps always animate; the default false of the other
            // overload gives instant changes for code that sets the state.
            switch (state)
            {
                case State.ENABLE:
                    ChangeState(State.DISABLE, animation);
                    break;
                case State.DISABLE:
                    ChangeState(State.ENABLE, animation);
                    break;
            }
        }
        #endregion
    }
}
