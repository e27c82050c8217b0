/*
 * Drives a reward-wheel screen. CustomShow builds and animates its nodes, then picks a free-spin
 * layout or an ad-spin layout by comparing the stored "wheel.time" value with Times.Now().
 * Pressing action1 spins straight away, while action2 first asks Platform.Ad for an incentivized
 * ad and spins only when that reports success. OnWheelStart hides the spin buttons and the counter
 * and stores a new "wheel.time" one hour ahead, then DisplayWheel.OnAction calls back into
 * OnWheelFinish with the reward, which opens the matching popup and rebuilds the ad-spin layout.
 * OnReset switches back to the free-spin layout.
 */
using System;
using UnityEngine;

using Controller = QuaroRio.Application.Controller;
using DisplayWheel = QuaroRio.Application.Misc.DisplayWheel;
using Item = QuaroRio.Application.Misc.Item;

using Button = QuaroRio.Entities.Button;
using Text = QuaroRio.Entities.Text;

namespace QuaroRio.Application.Screens
{
    public class Wheel : Screen
    {
        /// <summary>
        /// Groups the screen's three buttons so they serialize as one inspector block: close,
        /// action1 for the free spin and action2 for the ad-backed spin.
        /// </summary>
        [Serializable]
        public struct Buttons
        {
            public Button close;
            public Button action1;
            public Button action2;
        }

        [Serializable]
        public struct Texts
        {
            public Text title;
        }

        [Header("Wheel references")]
        public Buttons buttons;
        public Texts texts;

        [Header("Wheel references")]
        public Node background;
        public Node decoration;
        public Node counter;

        [Header("Wheel references")]
        public DisplayWheel wheel;

        public override void OnShow()
        {
            base.OnShow();
        }

        /// <summary>
        /// Destroys counter, wheel, action1 and action2 because CustomShow and the later callbacks
        /// recreate them on every show, depending on which layout applies.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            this.counter.Destroy();
            this.wheel.Destroy();
            this.buttons.action1.Destroy();
            this.buttons.action2.Destroy();
        }

        /// <summary>
        /// Every node starts from a fixed position and slides or fades in. For example, the title
        /// starts at y 90 and MoveBy -245 leaves it at y -155; the close button ends at (110, -155)
        /// the same way.
        /// </summary>
        public override bool CustomShow()
        {
            base.Create();
            this.background.Create();
            // The background starts fully transparent and fades to 1 over 0.2 seconds. Only when
            // that fade's Finish runs is OnShow called, so base.OnShow happens after the fade and
            // not at once.
            this.background.SetFade(0);
            this.background.Sequence(new DG.Tweening.Tween[]
            {
                this.background.Fade(0.2, 1),
                this.background.Finish(() =>
                {
                    OnShow();
                })
            });

            this.decoration.Create();
            this.decoration.SetPosition(0, 400);
            this.decoration.Sequence(new DG.Tweening.Tween[]
            {
                this.decoration.Move(0.6, 0, 90, 0).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)
            });

            this.texts.title.Create();
            this.texts.title.SetPosition(0, 90);
            this.texts.title.Sequence(new DG.Tweening.Tween[]
            {
                this.texts.title.MoveBy(0.6, 0, -245).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)
            });

            // The close button only becomes interactive in the Finish of its own entry sequence,
            // after its 0.6-second slide.
            this.buttons.close.Create();
            this.buttons.close.SetPosition(110, 90);
            this.buttons.close.Sequence(new DG.Tweening.Tween[]
            {
                this.buttons.close.MoveBy(0.6, 0, -245).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                this.buttons.close.Finish(() =>
                {
                    this.buttons.close.SetInteractions(true);
                })
            });

            // A stored time at or before now means the cooldown has passed, so the free-spin
            // button and the wheel at y 50 are shown. Otherwise the ad button, the counter and the
            // wheel at y 100 are shown instead.
            if(Storage.GetInt("wheel.time") - Times.Now() <= 0)
            {
                this.buttons.action1.Create();
                this.buttons.action1.SetFade(0);
                this.buttons.action1.SetPosition(0, 150);
                this.buttons.action1.SetInteractions(true);
                // Spawn pairs a move sequence with a fade sequence, so the button rises from y 150
                // to y 350 while its fade goes from 0 to 1, each over 0.6 seconds.
                this.buttons.action1.Spawn(new DG.Tweening.Tween[]
                {
                    this.buttons.action1.Sequence(new DG.Tweening.Tween[]
                    {
                        this.buttons.action1.MoveBy(0.6, 0, 200).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                    }),
                    this.buttons.action1.Sequence(new DG.Tweening.Tween[]
                    {
                        this.buttons.action1.Fade(0.6, 1).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                    })
                });

                this.wheel.Create();
                this.wheel.SetPosition(0, 50);
                // The wheel pops in from scale 0 to 1 in 0.1 seconds.
                this.wheel.SetScale(0);
                this.wheel.Sequence(new DG.Tweening.Tween[]
                {
                    this.wheel.Scale(0.1, 1)
                });
            }
            else
            {
                this.buttons.action2.Create();
                this.buttons.action2.SetFade(0);
                this.buttons.action2.SetPosition(0, 150);
                this.buttons.action2.SetInteractions(true);
                this.buttons.action2.Spawn(new DG.Tweening.Tween[]
                {
                    this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                    {
                        this.buttons.action2.MoveBy(0.6, 0, 200).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                    }),
                    this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                    {
                        this.buttons.action2.Fade(0.6, 1).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                    })
                });

                this.counter.Create();
                this.counter.SetFade(0);
                this.counter.SetPosition(0, 430);
                // The counter enters from y 430 and moves up by 100 to y 530 while fading in.
                this.counter.Spawn(new DG.Tweening.Tween[]
                {
                    this.counter.Sequence(new DG.Tweening.Tween[]
                    {
                        this.counter.MoveBy(0.6, 0, 100).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                    }),
                    this.counter.Sequence(new DG.Tweening.Tween[]
                    {
                        this.counter.Fade(0.6, 1).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                    })
                });

                this.wheel.Create();
                this.wheel.SetPosition(0, 100);
                this.wheel.SetScale(0);
                this.wheel.Sequence(new DG.Tweening.Tween[]
                {
                    this.wheel.Scale(0.1, 1)
                });
            }
            
            return true;
        }

        public override bool CustomHide()
        {
            return false;
        }

        /// <summary>
        /// Turns the ad-spin layout back into the free-spin layout: the wheel moves to y 50, the
        /// counter and action2 exit, and action1 enters.
        /// </summary>
        public virtual void OnReset()
        {
            this.wheel.Sequence(new DG.Tweening.Tween[]
            {
                this.wheel.Move(0.6, 0, 50, 0).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)
            });

            // StopTweens clears any running tween before the exit sequence starts. The exit drops
            // the counter by 100 and fades it out in 0.2 seconds, then destroys it.
            this.counter.StopTweens();
            this.counter.Spawn(new DG.Tweening.Tween[]
            {
                this.counter.Sequence(new DG.Tweening.Tween[]
                {
                    this.counter.MoveBy(0.2, 0, -100).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                    this.counter.Finish(() =>
                    {
                        this.counter.Destroy();
                    }),
                    this.counter.Name("animation")
                }),
                this.counter.Sequence(new DG.Tweening.Tween[]
                {
                    this.counter.Fade(0.2, 0).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                    this.counter.Name("animation")
                })
            });

            this.buttons.action2.SetInteractions(false);
            this.buttons.action2.StopTweens();
            this.buttons.action2.Spawn(new DG.Tweening.Tween[]
            {
                this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action2.MoveBy(0.2, 0, -100).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                }),
                this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action2.Fade(0.2, 0).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                })
            });

            // action1 is recreated at y 150 and waits 0.5 seconds before it enters, so its entry
            // starts after the 0.2-second exit of action2 has ended.
            this.buttons.action1.Create();
            this.buttons.action1.SetFade(0);
            this.buttons.action1.SetPosition(0, 150);
            this.buttons.action1.SetInteractions(true);
            this.buttons.action1.Spawn(new DG.Tweening.Tween[]
            {
                this.buttons.action1.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action1.Delay(0.5),
                    this.buttons.action1.MoveBy(0.6, 0, 200).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                }),
                this.buttons.action1.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action1.Delay(0.5),
                    this.buttons.action1.Fade(0.6, 1).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                })
            });
        }

        /// <summary>
        /// Runs before every spin, whichever button started it. It disables close and both action
        /// buttons so nothing can be pressed while the wheel turns.
        /// </summary>
        protected virtual void OnWheelStart()
        {
            this.buttons.close.SetInteractions(false);

            this.buttons.action1.SetInteractions(false);
            this.buttons.action1.StopTweens();
            this.buttons.action1.Spawn(new DG.Tweening.Tween[]
            {
                this.buttons.action1.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action1.MoveBy(0.2, 0, -100).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                }),
                this.buttons.action1.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action1.Fade(0.2, 0).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                })
            });

            this.buttons.action2.SetInteractions(false);
            this.buttons.action2.StopTweens();
            this.buttons.action2.Spawn(new DG.Tweening.Tween[]
            {
                this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action2.MoveBy(0.2, 0, -100).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                }),
                this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                {
                    this.buttons.action2.Fade(0.2, 0).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                })
            });

            // The counter's exit Finish also starts the next cooldown. It writes "wheel.time" as
            // now plus one hour and saves Storage, so the write happens once the 0.2-second exit
            // completes.
            this.counter.StopTweens();
            this.counter.Spawn(new DG.Tweening.Tween[]
            {
                this.counter.Sequence(new DG.Tweening.Tween[]
                {
                    this.counter.MoveBy(0.2, 0, -100).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f),
                    this.counter.Finish(() =>
                    {
                        this.counter.Destroy();
                        Storage.SetInt("wheel.time", Times.Now() + Times.Hours(1));
                        Storage.Save();
                    }),
                    this.counter.Name("animation")
                }),
                this.counter.Sequence(new DG.Tweening.Tween[]
                {
                    this.counter.Fade(0.2, 0).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f), this.counter.Name("animation")
                })
            });
        }

        /// <summary>
        /// DisplayWheel calls this with the reward type and a parameter. Only the currency case
        /// uses the parameter, passing it to the promotion popup; ball and plate rewards open the
        /// random unlock popup with empty completion callbacks.
        /// </summary>
        protected virtual void OnWheelFinish(DisplayWheel.Type type, int parameter)
        {
            switch(type)
            {
                case DisplayWheel.Type.CURRENCY:
                {
                    controller.popups.currency.promotion.Show(parameter);
                    break;
                }
                case DisplayWheel.Type.BALL:
                {
                    controller.popups.unlock.random.Show(Item.Type.BALL, () =>
                    {

                    });
                    break;
                }
                case DisplayWheel.Type.PLATE:
                {
                    controller.popups.unlock.random.Show(Item.Type.SKIN, () =>
                    {

                    });
                    break;
                }
            }
            
            // After a 2.5-second pause the wheel moves to y 100, the position the ad-spin layout
            // uses, and its Finish rebuilds that layout.
            this.wheel.Sequence(new DG.Tweening.Tween[]
            {
                this.wheel.Delay(2.5),
                this.wheel.Move(0.6, 0, 100, 0).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                this.wheel.Finish(() =>
                {
                    // The counter is created only if states.create shows it does not already
                    // exist, so a spin started from the ad layout does not create it twice.
                    if(!this.counter.states.create)
                    {
                        this.counter.Create();
                        this.counter.SetFade(0);
                        this.counter.SetPosition(0, 430);
                        this.counter.Spawn(new DG.Tweening.Tween[]
                        {
                            this.counter.Sequence(new DG.Tweening.Tween[]
                            {
                                this.counter.MoveBy(0.6, 0, 100).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                            }),
                            this.counter.Sequence(new DG.Tweening.Tween[]
                            {
                                this.counter.Fade(0.6, 1).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                            })
                        });
                    }
                    
                    this.buttons.action2.Create();
                    this.buttons.action2.SetFade(0);
                    this.buttons.action2.SetPosition(0, 150);
                    this.buttons.action2.SetInteractions(true);
                    // action2 waits 0.5 seconds before rising from y 150 to y 350 and fading in,
                    // and is made interactive before that animation starts.
                    this.buttons.action2.Spawn(new DG.Tweening.Tween[]
                    {
                        this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                        {
                            this.buttons.action2.Delay(0.5),
                            this.buttons.action2.MoveBy(0.6, 0, 200).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                        }),
                        this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                        {
                            this.buttons.action2.Delay(0.5),
                            this.buttons.action2.Fade(0.6, 1).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f),
                        })
                    });
                })
            });

            // Close is re-enabled at once, not in the wheel's Finish, so the player can leave
            // during the 2.5-second pause.
            this.buttons.close.SetInteractions(true);
        }

        public virtual void OnClose()
        {
            // Hide runs its callback when hiding completes, and only then is the controller state
            // set to NONE.
            base.Hide(() =>
            {
                controller.ChangeState(Controller.State.NONE);
            });
        }

        /// <summary>
        /// OnWheelStart must run before wheel.OnAction so the buttons are disabled and the cooldown
        /// exit starts before the spin begins. OnWheelFinish is handed over as the completion
        /// callback.
        /// </summary>
        public virtual void OnAction1()
        {
            OnWheelStart();
            wheel.OnAction(OnWheelFinish);
        }

        public virtual void OnAction2()
        {
            // The first callback gets whether the incentivized ad succeeded. The second callback
            // gets a flag that shows the process popup when true and hides it when false.
            Platform.Ad.Show(Platform.Ad.Type.INCENTIVIZED, delegate(bool state) 
            {
                if(state)
                {
                    OnWheelStart();
                    wheel.OnAction(OnWheelFinish);
                }
                else
                {
                    // On failure the button shakes by +10, -20, +20 and -10 on x, which sums to
                    // zero and brings it back to its start. At 0.1 seconds a step this takes 0.4
                    // seconds, and its Finish then closes the screen.
                    this.buttons.action2.Sequence(new DG.Tweening.Tween[]
                    {
                        this.buttons.action2.MoveBy(0.1, 10, 0).SetEase(DG.Tweening.Ease.InSine),
                        this.buttons.action2.MoveBy(0.1, -20, 0).SetEase(DG.Tweening.Ease.InSine),
                        this.buttons.action2.MoveBy(0.1, 20, 0).SetEase(DG.Tweening.Ease.InSine),
                        this.buttons.action2.MoveBy(0.1, -10, 0).SetEase(DG.Tweening.Ease.InSine),
                        this.buttons.action2.Finish(() =>
                        {
                            OnClose();
                        })
                    });
                }
            }, delegate(bool state)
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
    }
}
