/*
 * Keeps the preparation screen's buttons in one of two groups. The default group shows store and
 * no-ads, and the settings group shows sound, restore and leaderboard. CustomShow creates every
 * button and then forces the default group, and showSetting records which group is active.
 */
using System;
using UnityEngine;
using QuaroRio.Entities;
using QuaroRio.Platform;

namespace QuaroRio.Application.Screens
{

    public class Prepare : Screen
    {
        [Header("Prepare references")]
        public Buttons buttons;
        public bool showSetting;

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override bool CustomShow()
        {
            // All six buttons are created, but neither HideSetting nor ShowSetting ever toggles
            // more.
            buttons.noads.Create();
            buttons.store.Create();
            buttons.more.Create();
            buttons.sound.Create();
            buttons.restore.Create();
            buttons.leadboard.Create();
            // Each show therefore starts in the default group with showSetting false, whatever was
            // visible when the screen was last hidden.
            HideSetting();
            return false;
        }

        public void HideSetting()
        {
            buttons.store.gameObject.SetActive(true);
            buttons.noads.gameObject.SetActive(true);
            buttons.sound.gameObject.SetActive(false);
            buttons.restore.gameObject.SetActive(false);
            buttons.leadboard.gameObject.SetActive(false);
            showSetting = false;
        }

        /// <summary>
        /// Works as a toggle: calling it while the settings group is up goes back through
        /// HideSetting.
        /// </summary>
        public void ShowSetting()
        {
            if (showSetting)
            {
                HideSetting();
            }
            else
            {
                buttons.store.gameObject.SetActive(false);
                buttons.noads.gameObject.SetActive(false);
                buttons.sound.gameObject.SetActive(true);
                buttons.restore.gameObject.SetActive(true);
                buttons.leadboard.gameObject.SetActive(true);
                showSetting = true;
            }
        }

        public override bool CustomHide()
        {
            // Destroy and OnHide run in the Finish step after a 0.01 delay, not at once.
            Sequence
            (   
                Delay(this, 0.01F),
                Finish(this, () =>
                {
                    Destroy();
                    OnHide();
                })
            );
            return true;
        }

        // callback button
        public virtual void OnStore() 
        {
            // The state change is Hide's callback, so it runs after the hide step.
            Hide(() => 
            {
                controller.ChangeState(Controller.State.STORE);
            });
        }

        [Serializable]
        public struct Buttons
        {
            public Button more;
            public Button noads;
            public Button store;
            public Button sound;
            public Button restore;
            public Button leadboard;
        }
    }
}
