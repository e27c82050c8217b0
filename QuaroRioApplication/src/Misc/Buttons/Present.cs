/*
 * Runs a gift button as a small state machine held in state. OnCreate picks the first state from
 * the saved deadline. Update then counts down in NORMAL each frame and switches to ACTIVE when
 * time runs out. A tap in ACTIVE claims the gift, schedules the next delay and returns to NORMAL.
 * ChangeState is the single place the state changes, and it runs OnNormal or OnActive only on a
 * real change. The deadline parts and the schedule position live in local storage under three
 * present.* keys, written together by ChangeTime and read back by GetTime.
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

    using Sound = QuaroRio.Audio.Sound;
    using Ad = QuaroRio.Platform.Ad;

    using Button = QuaroRio.Entities.Button;

    /// <summary>
    /// Timed gift button. NORMAL shows a countdown; ACTIVE pulses until it is tapped and claimed.
    /// The deadline is kept in local storage as current time plus delay.
    /// </summary>
    public class Present : Button
    {
        /// <summary>
        /// active1 to active3 play on the three pulses of the ACTIVE animation, in that order;
        /// normal plays when a not-ready button is tapped.
        /// </summary>
        [Serializable] public struct Audio
        {
            public AudioSource active1;
            public AudioSource active2;
            public AudioSource active3;
            public AudioSource normal;
        }

        /// <summary>
        /// NONE is the default value, so a new button starts there until OnCreate chooses NORMAL or
        /// ACTIVE.
        /// </summary>
        public enum State
        {
            NONE
        ,    NORMAL
        ,    ACTIVE
        }

        [Header("Entity references")]
        public Controller controller;
        /// <summary>
        /// text1 receives the countdown in NORMAL; text2 is the label shown only while ACTIVE.
        /// </summary>
        [Header("Button references")]
        public Text text1;
        public Text text2;
        [Header("Present audio references")]
        public Audio audio;

        protected State state;

        #region [Main]
        protected override void OnCreate()
        {
            base.OnCreate();

            // ChangeState does nothing when the state is unchanged, so a button created again with
            // a state already set replays its visuals here by calling OnNormal or OnActive
            // directly.
            switch (state)
            {
                case State.NONE:
                    // A stored deadline of 0 or less means no gift was ever scheduled. The timer
                    // is started then, so the first gift waits, and an expired saved deadline
                    // makes it claimable right away.
                    if (GetTime() < Times.Now())
                    {
                        // With a stored schedule index of 0, this first ChangeTime sets the
                        // deadline five minutes from now.
                        if (GetTime() <= 0)
                        {
                            ChangeTime();
                            ChangeState(State.NORMAL);
                        }
                        else ChangeState(State.ACTIVE);
                    }
                    else ChangeState(State.NORMAL);
                    break;
                case State.ACTIVE:
                    OnActive();
                    break;
                case State.NORMAL:
                    OnNormal();
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
        #region [On State]
        /// <summary>
        /// After StopTweens, the button is brought back to scale 1, white and fully opaque over 0.2
        /// seconds.
        /// </summary>
        protected virtual void OnNormal()
        {
            StopTweens();
            Spawn( // Container transform
                Sequence(Tweener_Scale.Scale(this, 0.2, 1)),
                Sequence(Tweener_Color.Color(this, 0.2, 1, 1, 1, 1)),
                Sequence(Tweener_Color.Fade(this, 0.2, 1))
            );

            text1.Create();
            // text1 starts at scale 0 and transparent, then after a 0.2 second delay grows and
            // fades in over another 0.2 seconds, while text2 shrinks and fades out at the same
            // time and is destroyed once hidden.
            Node_Scale.SetScale(text1, 0);
            Node_Color.SetFade(text1, 0);

            text1.Spawn( // Container transform
                text1.Sequence(Tweener_Delay.Delay(text1, 0.2), Tweener_Scale.Scale(text1, 0.2, 1).SetEase(Ease.InOutSine)),
                text1.Sequence(Tweener_Delay.Delay(text1, 0.2), Tweener_Color.Fade(text1, 0.2, 1).SetEase(Ease.InOutSine))
            );
            
            text2.Spawn( // Container transform
                text2.Sequence(Tweener_Scale.Scale(text2, 0.2, 0).SetEase(Ease.InOutSine)),
                text2.Sequence(Tweener_Color.Fade(text2, 0.2, 0).SetEase(Ease.InOutSine), Tweener_Misc.Finish(text2, () =>
                {
                    text2.Destroy();
                }))
            );
        }
        /// <summary>
        /// Scale and colour are set at once so the pulse starts from a known size. Both sequences
        /// last the same time per loop: three pulses of 0.1 up and 0.1 down make 0.6 seconds, plus
        /// a 2 second pause, so the scale and fade loops repeat every 2.6 seconds and stay in step.
        /// </summary>
        protected virtual void OnActive()
        {
            Node_Scale.SetScale(this, 1);
            Node_Color.SetColor(this, 1, 1, 1, 1);
            
            Spawn( // Container transform
                Sequence(
                    Tweener_Scale.Scale(this, 0.1, 1.3),
                    Tweener_Misc.Finish(this, () =>
                    {
                        // Vibration and sound play only in the FINISH controller state, so the
                        // looping pulse stays silent elsewhere.
                        if(controller.state != Controller.State.FINISH) return;
                        Vibration.Vibrate(Vibration.Style.Peek);

                        // Each of the three pulses has its own vibration style and its own clip.
                        Sound.Play(audio.active1);
                    }),
                    Tweener_Scale.Scale(this, 0.1, 1),

                    Tweener_Scale.Scale(this, 0.1, 1.3),
                    Tweener_Misc.Finish(this, () =>
                    {
                        if(controller.state != Controller.State.FINISH) return;
                        Vibration.Vibrate(Vibration.Style.Pop);

                        Sound.Play(audio.active2);
                    }),
                    Tweener_Scale.Scale(this, 0.1, 1),

                    Tweener_Scale.Scale(this, 0.1, 1.3),
                    Tweener_Misc.Finish(this, () =>
                    {
                        if(controller.state != Controller.State.FINISH) return;
                        Vibration.Vibrate(Vibration.Style.Nope);

                        Sound.Play(audio.active3);
                    }),
                    Tweener_Scale.Scale(this, 0.1, 1),
                    Tweener_Delay.Delay(this, 2),
                    Tweener_Misc.Loops(this)
                ),
                Sequence(
                    Tweener_Color.Fade(this, 0.1, 0.5),
                    Tweener_Color.Fade(this, 0.1, 1),

                    Tweener_Color.Fade(this, 0.1, 0.5),
                    Tweener_Color.Fade(this, 0.1, 1),

                    Tweener_Color.Fade(this, 0.1, 0.5),
                    Tweener_Color.Fade(this, 0.1, 1),
                    Tweener_Delay.Delay(this, 2),
                    Tweener_Misc.Loops(this)
                ));

            // text2 is created hidden and enters after a 0.2 second delay, reaching scale 0.95
            // rather than 1 so the breathing loop starts from its low end.
            text2.Create();
            Node_Scale.SetScale(text2, 0);
            Node_Color.SetFade(text2, 0);

            text2.Spawn( // Container transform
                text2.Sequence(
                    Tweener_Delay.Delay(text2, 0.2), Tweener_Scale.Scale(text2, 0.2, 0.95).SetEase(Ease.InOutSine),
                    Tweener_Misc.Finish(text2, () =>
                    {
                        // Once the entry scale completes, an endless breathing loop between 0.95
                        // and 1.05 starts.
                        text2.Sequence( // Tweens
                            Tweener_Scale.Scale(text2, 0.5, 1.05).SetEase(Ease.InOutSine), Tweener_Scale.Scale(text2, 0.5, 0.95).SetEase(Ease.InOutSine),
                            Tweener_Misc.Loops(text2)
                         );
                    })
                    
                ),
                text2.Sequence(Tweener_Delay.Delay(text2, 0.2), Tweener_Color.Fade(text2, 0.2, 1).SetEase(Ease.InOutSine))
            );

            // text1, the countdown, leaves the opposite way and is destroyed when its fade ends.
            text1.Spawn( // Container transform
                text1.Sequence(Tweener_Scale.Scale(text1, 0.2, 0).SetEase(Ease.InOutSine)),
                text1.Sequence(Tweener_Color.Fade(text1, 0.2, 0).SetEase(Ease.InOutSine), Tweener_Misc.Finish(text1, () =>
                {
                    text1.Destroy();
                }))
            );
        }
        #endregion
        #region [On Pointer]
        protected override void OnPointerClick()
        {
            // The base click handling runs first in both states.
            base.OnPointerClick();

            switch (state)
            {
                case State.ACTIVE:
                    // The next delay must be scheduled before switching to NORMAL, because
                    // OnNormal's countdown reads the new deadline.
                    ChangeTime();
                    
                    ChangeState(State.NORMAL);

                    // Any interstitial ad is hidden before the currency present popup opens with
                    // type FIRST.
                    Ad.Hide(Ad.Type.INTERSTITIAL);

                    controller.popups.currency.present.Show(Popups.CurrencyPresent.Type.FIRST);
                    break;
                case State.NORMAL:
                    // Tapping while the gift is not ready shakes the button sideways and returns
                    // it to its start: +10, -20, +20, -10 sums to 0.
                    Sequence(
                        Tweener_Move.MoveBy(this, 0.1, 10, 0).SetEase(Ease.InSine),
                        Tweener_Move.MoveBy(this, 0.1, -20, 0).SetEase(Ease.InSine),
                        Tweener_Move.MoveBy(this, 0.1, 20, 0).SetEase(Ease.InSine),
                        Tweener_Move.MoveBy(this, 0.1, -10, 0).SetEase(Ease.InSine)
                     );
                    break;
            }
        }
        /// <summary>
        /// ACTIVE uses the base button click sound, NORMAL plays its own clip, and NONE plays
        /// nothing.
        /// </summary>
        protected override void OnPointerClickAudio()
        {
            switch (state)
            {
                case State.ACTIVE:
                    base.OnPointerClickAudio();
                    break;
                case State.NORMAL:
                    Sound.Play(audio.normal);
                    break;
            }
        }
        #endregion
        #region [Utilities]
        /// <summary>
        /// Returns the deadline as the time the last delay was set plus that delay; OnCreate treats
        /// 0 or less as never scheduled.
        /// </summary>
        protected virtual int GetTime()
        {
            return Storage.GetInt("present.time.current") + Storage.GetInt("present.time.elapsed");
        }
        /// <summary>
        /// Advances through the delay schedule of 5, 15, 30, 60, 15, 45 and 60 minutes. After index
        /// 6 it goes back to 1, so the first 5-minute delay happens only once.
        /// </summary>
        protected virtual void ChangeTime()
        {
            // Example: a stored index of 3 picks a 60 minute delay and stores 4, so the next claim
            // gets 15 minutes. An index outside 0 to 6 matches no case, so delay stays 0, the
            // index is stored unchanged and the deadline equals now.
            int index = Storage.GetInt("present.index");
            int delay = 0;

            switch (index)
            {
                case 0:
                    index++;
                    delay = Times.Minutes(5);
                    break;
                case 1:
                    index++;
                    delay = Times.Minutes(15);
                    break;
                case 2:
                    index++;
                    delay = Times.Minutes(30);
                    break;
                case 3:
                    index++;
                    delay = Times.Minutes(60);
                    break;
                case 4:
                    index++;
                    delay = Times.Minutes(15);
                    break;
                case 5:
                    index++;
                    delay = Times.Minutes(45);
                    break;
                case 6:
                    index = 1;
                    delay = Times.Minutes(60);
                    break;
            }

            // Storage is saved immediately so the schedule survives the app closing.
            Storage.SetInt("present.time.current", Times.Now());
            // GetTime adds these two values back together to rebuild the deadline.
            Storage.SetInt("present.time.elapsed", delay);
            Storage.SetInt("present.index", index);
            Storage.Save();
        }
        /// <summary>
        /// The new state is stored before OnNormal or OnActive runs. Setting NONE stores the field
        /// but starts no visuals.
        /// </summary>
        protected virtual void ChangeState(State state)
        {
            if(this.state != state)
            {
                this.state = state;
                switch (this.state)
                {
                    case State.NORMAL:
                        OnNormal();
                        break;
                    case State.ACTIVE:
                        OnActive();
                        break;
                }
            }
        }
        #endregion
        #region [Main State]
        protected virtual void UpdateNormal()
        {
            // Becomes claimable once the seconds left go negative; until then the text is
            // refreshed every frame.
            if(Times.SecondsLeft(GetTime()) < 0)
            {
                ChangeState(State.ACTIVE);
            }
            else
            {
                text1.SetData(Times.Decorate(Times.MinutesLeft(GetTime())), Times.Decorate(Times.SecondsLeft(GetTime())));
            }
        }
        /// <summary>
        /// Nothing runs per frame in ACTIVE; the button waits for OnPointerClick to claim the gift.
        /// </summary>
        protected virtual void UpdateActive()
        {
        }
        #endregion
        #region [Main]
        /// <summary>
        /// In NONE neither branch runs, so no countdown is shown until OnCreate has set a state.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            
            switch (state)
            {
                case State.NORMAL:
                    UpdateNormal();
                    break;
                case State.ACTIVE:
                    UpdateActive();
                    break;
            }
        }
        #endregion
    }
}
