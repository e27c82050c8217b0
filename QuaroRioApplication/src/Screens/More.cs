/*
 * Builds the settings and social screen and keeps its toggles in step with the global audio,
 * vibration and ad state. CustomShow creates the screen and fades the background in, calling
 * OnShow only when that 0.2 s fade finishes. It also slides in the decoration, title, close button
 * and three social buttons, each social button becoming interactive when its move ends, and
 * finishes with UpdateButtons. CustomHide reverses this: it fades the background out, then
 * destroys the screen and calls OnHide. Process popups run the services, restore and purchase
 * actions and shake the button when they report false.
 */
using DG.Tweening;

namespace QuaroRio.Application.Screens
{
    public class More : Screen
    {
        /// <summary>
        /// Serializable exposes these button and switch fields in the inspector.
        /// </summary>
        [System.Serializable]
        public struct Buttons
        {
            public QuaroRio.Entities.Button
            facebook, twitter, instagram,
            services, restore, ad, rate, close;
            public QuaroRio.Application.Misc.Buttons.Switch
            sound, music, vibration;
        }
        [System.Serializable]
        public struct Texts
        {
            public QuaroRio.Entities.Text title, sound, music, vibration;
        }
        [UnityEngine.HeaderAttribute("More references")]
        public QuaroRio.Application.Screens.More.Buttons buttons;
        public QuaroRio.Application.Screens.More.Texts texts;
        [UnityEngine.HeaderAttribute("More references")]
        public QuaroRio.Node decoration1, decoration2, decoration3, background, application;
        public override void OnShow()
        {
            base.OnShow();
        }
        /// <summary>
        /// OnHide is reached from the CustomHide fade callback after Destroy(true), and it destroys
        /// the social buttons and the application node.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            buttons.facebook.Destroy(true);
            buttons.twitter.Destroy(true);
            buttons.instagram.Destroy(true);
            application.Destroy(true);
        }
        public override bool CustomShow()
        {
            Create(true);

            background.Create(true);
            background.SetFade(0.0f);
            // OnShow is deferred until the background reaches full opacity, unlike Menu, which
            // calls OnShow directly.
            background.Sequence(background.Fade(0.2f, 1.0f), background.Finish(() => OnShow()));

            decoration1.Create(true);
            decoration1.SetPosition(0.0f, 400.0f);
            // Decoration1 uses Move with explicit values, starting from (0, 400), instead of the
            // MoveBy offsets used by the other nodes.
            decoration1.Sequence(decoration1.Move(0.6f, 0.0f, 90.0f, 0.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f));

            texts.title.Create(true);
            texts.title.SetPosition(0.0f, 90.0f);
            // Title and close both start at y 90 and move by -245, ending at y -155.
            texts.title.Sequence(texts.title.MoveBy(0.6f, 0.0f, -245.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f));

            buttons.close.Create(true);
            buttons.close.SetPosition(110.0f, 90.0f);
            // Close becomes interactive only in the Finish callback, after its 0.6 s move.
            buttons.close.Sequence(buttons.close.MoveBy(0.6f, 0.0f, -245.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f), buttons.close.Finish(() => { buttons.close.SetInteractions(true); }));

            buttons.facebook.Create(true);
            // StopTweens stops any tweens still running on the button before its position and fade
            // are reset for the new entrance.
            buttons.facebook.StopTweens();
            buttons.facebook.SetPosition(-150.0f, 270.0f);
            buttons.facebook.SetFade(0.0f);
            // Facebook fades over 0.2 s with InOutSine, while twitter and instagram fade over 0.6
            // s with OutElastic. Each social button rises by 100, from y 270 to 370, with delays
            // of 0, 0.1 and 0.2 s.
            buttons.facebook.Spawn(
                buttons.facebook.Sequence(buttons.facebook.Delay(0.0f), buttons.facebook.Fade(0.2f, 1.0f).SetEase(Ease.InOutSine)),
                buttons.facebook.Sequence(buttons.facebook.Delay(0.0f), buttons.facebook.MoveBy(0.6f, 0.0f, 100.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f), buttons.facebook.Finish(() => { buttons.facebook.SetInteractions(true); }))
            );

            buttons.twitter.Create(true);
            buttons.twitter.StopTweens();
            buttons.twitter.SetPosition(0.0f, 270.0f);
            buttons.twitter.SetFade(0.0f);
            buttons.twitter.Spawn(
                buttons.twitter.Sequence(buttons.twitter.Delay(0.1f), buttons.twitter.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                buttons.twitter.Sequence(buttons.twitter.Delay(0.1f), buttons.twitter.MoveBy(0.6f, 0.0f, 100.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f), buttons.twitter.Finish(() => { buttons.twitter.SetInteractions(true); }))
            );

            buttons.instagram.Create(true);
            buttons.instagram.StopTweens();
            buttons.instagram.SetPosition(150.0f, 270.0f);
            buttons.instagram.SetFade(0.0f);
            buttons.instagram.Spawn(
                buttons.instagram.Sequence(buttons.instagram.Delay(0.2f), buttons.instagram.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                buttons.instagram.Sequence(buttons.instagram.Delay(0.2f), buttons.instagram.MoveBy(0.6f, 0.0f, 100.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f), buttons.instagram.Finish(() => { buttons.instagram.SetInteractions(true); }))
            );
            
            // UpdateButtons runs after creation so that its Create and Destroy calls for vibration
            // and rate act on the freshly built screen.
            UpdateButtons();
            return true;
        }
        public override bool CustomHide()
        {
            // Destroy and OnHide wait until the 0.1 s fade-out ends.
            background.Sequence(background.Fade(0.1f, 0.0f), background.Finish(() =>
            {
                Destroy(true);
                OnHide();
            }));

            return true;
        }
        public virtual void OnClose()
        {
            // Close changes the state to NONE, which Menu.OnShow counts as a previous state that
            // starts its music fade.
            Hide(() => { controller.ChangeState(Controller.State.NONE); });
        }
        public virtual void OnFacebook()
        {
            QuaroRio.Platform.Media.OpenFacebook();
        }
        public virtual void OnTwitter()
        {
            QuaroRio.Platform.Media.OpenTwitter();
        }
        public virtual void OnInstagram()
        {
            QuaroRio.Platform.Media.OpenInstagram();
        }
        public virtual void OnSound()
        {
            QuaroRio.Audio.Sound.ChangeState();
        }
        public virtual void OnMusic()
        {
            QuaroRio.Audio.Music.ChangeState();
        }
        public virtual void OnVibration()
        {
            // The state is toggled first and then read back. Only when it is now ON does the
            // controller play a light vibration and a heavy one 0.1 s later as feedback.
            Vibration.ChangeState();
            switch (Vibration.state)
            {
                case Vibration.State.ON:
                    controller.Sequence(
                        controller.Delay(0.0f),
                        controller.Finish(() => { Vibration.Vibrate(Vibration.Style.LIGHT); }),
                        controller.Delay(0.1f),
                        controller.Finish(() => { Vibration.Vibrate(Vibration.Style.HEAVY); }));
                    break;
                default:
                    break;
            }
        }
        public virtual void OnServices()
        {
            // If the services process reports false, the button shakes by +10, -20, +20 and -10 on
            // x. That is 0.4 s in total with a net offset of zero, so it ends where it began.
            controller.popups.process.Show(QuaroRio.Application.Popups.Process.Type.SERVICES, (state) => {
                if(state == false)
                {
                    buttons.services.Sequence(
                        buttons.services.MoveBy(0.1f, 10.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.services.MoveBy(0.1f, -20.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.services.MoveBy(0.1f, 20.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.services.MoveBy(0.1f, -10.0f, 0.0f).SetEase(Ease.InSine));
                }
            }, string.Empty);
        }
        public virtual void OnRestore()
        {
            // Restore failure gets the same 0.4 s, zero-net shake on the restore button.
            controller.popups.process.Show(QuaroRio.Application.Popups.Process.Type.PURCHASE_RESTORE, (state) => {
                if(state == false)
                {
                    buttons.restore.Sequence(
                        buttons.restore.MoveBy(0.1f, 10.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.restore.MoveBy(0.1f, -20.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.restore.MoveBy(0.1f, 20.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.restore.MoveBy(0.1f, -10.0f, 0.0f).SetEase(Ease.InSine));
                }
            }, string.Empty);
        }
        public virtual void OnAd()
        {
            // On success ads are disabled, and UpdateAd then turns the button grey and
            // non-interactive. On failure the button shakes. The extra argument is "0" here, where
            // the other process calls pass an empty string.
            controller.popups.process.Show(QuaroRio.Application.Popups.Process.Type.PURCHASE, (state) => {
                if(state != false)
                {
                    QuaroRio.Platform.Ad.Disable();
                    this.UpdateAd();
                }
                else
                {
                    buttons.ad.Sequence(
                        buttons.ad.MoveBy(0.1f, 10.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.ad.MoveBy(0.1f, -20.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.ad.MoveBy(0.1f, 20.0f, 0.0f).SetEase(Ease.InSine),
                        buttons.ad.MoveBy(0.1f, -10.0f, 0.0f).SetEase(Ease.InSine));
                }
            }, "0");
        }
        public virtual void OnMediations()
        {
            QuaroRio.Platform.Ad.Show(QuaroRio.Platform.Ad.Type.MEDIATIONS);
        }
        protected virtual void UpdateAd()
        {
            // While ads are enabled the button stays interactive and orange (255,185,0). While
            // disabled it is greyed to 124/255 and not interactive. Other states leave the button
            // unchanged.
            switch (QuaroRio.Platform.Ad.state)
            {
                case QuaroRio.Platform.Ad.State.ENABLE :
                    buttons.ad.SetInteractions(true);
                    buttons.ad.SetColor(1.0f, 185.0f / 255.0f, 0.0f, 1.0f);
                    break;
                case QuaroRio.Platform.Ad.State.DISABLE :
                    buttons.ad.SetInteractions(false);
                    buttons.ad.SetColor(124.0f / 255.0f, 124.0f / 255.0f, 124.0f / 255.0f, 1.0f);
                    break;
                default:
                    break;
            }
        }
        protected virtual void UpdateSound()
        {
            // ON and OFF map to the switch's ENABLE and DISABLE states, and any other value leaves
            // the switch as it is. Music and vibration below follow the same mapping.
            switch (QuaroRio.Audio.Sound.state)
            {
                case QuaroRio.Audio.Sound.State.ON :
                    buttons.sound.ChangeState(QuaroRio.Application.Misc.Buttons.Switch.State.ENABLE, false);
                    break;
                case QuaroRio.Audio.Sound.State.OFF :
                    buttons.sound.ChangeState(QuaroRio.Application.Misc.Buttons.Switch.State.DISABLE, false);
                    break;
                default:
                    break;
            }
        }
        protected virtual void UpdateMusic()
        {
            switch (QuaroRio.Audio.Music.state)
            {
                case QuaroRio.Audio.Music.State.ON :
                    buttons.music.ChangeState(QuaroRio.Application.Misc.Buttons.Switch.State.ENABLE, false);
                    break;
                case QuaroRio.Audio.Music.State.OFF :
                    buttons.music.ChangeState(QuaroRio.Application.Misc.Buttons.Switch.State.DISABLE, false);
                    break;
                default:
                    break;
            }
        }
        protected virtual void UpdateVibration()
        {
            switch (Vibration.state)
            {
                case Vibration.State.ON :
                    buttons.vibration.ChangeState(QuaroRio.Application.Misc.Buttons.Switch.State.ENABLE, false);
                    break;
                case Vibration.State.OFF :
                    buttons.vibration.ChangeState(QuaroRio.Application.Misc.Buttons.Switch.State.DISABLE, false);
                    break;
                default:
                    break;
            }
        }
        public virtual void OnRate()
        {
            QuaroRio.Platform.Media.OpenReview();
        }
        private void UpdateRate()
        {
            // The rate button is destroyed until at least 5 games have been counted. At 5 or more
            // it is left unchanged, since it is not created here.
            if (controller.counter.values.games < 5)
            {
                buttons.rate.Destroy(true);
            }
        }
        public virtual void UpdateButtons()
        {
            UpdateAd();
            UpdateSound();
            UpdateMusic();
            UpdateVibration();
            UpdateRate();
            // The vibration label and switch are created only on devices where Vibration.Support()
            // is true, and are destroyed otherwise.
            if (Vibration.Support())
            {
                texts.vibration.Create(true);
                buttons.vibration.Create(true);
            }
            else
            {
                texts.vibration.Destroy(true);
                buttons.vibration.Destroy(true);
            }
        }
    }
}
