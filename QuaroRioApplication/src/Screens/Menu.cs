/*
 * Builds the main menu, animates it in, and sends the player on to other screens. CustomShow fades
 * the shared background, creates this screen and calls OnShow. It then creates each node at an
 * offset with fade 0 and slides and fades it in with staggered delays. OnShow adds a looping red
 * badge on `update` while a stored flag is false, and fades in menu music when the controller came
 * from NONE, GAME or PROMOTION. Button handlers either open external media pages or Hide the
 * screen and then change the controller state.
 */
using DG.Tweening;

namespace QuaroRio.Application.Screens
{
    public class Menu : Screen
    {
        /// <summary>
        /// Serializable lets Unity show this struct's button fields in the inspector so they can be
        /// assigned there.
        /// </summary>
        [System.Serializable]
        public struct Buttons
        {
            public QuaroRio.Entities.Button start, rate, store, more, facebook, twitter, instagram;
        }
        [UnityEngine.HeaderAttribute("Menu references")]
        public QuaroRio.Application.Screens.Menu.Buttons buttons;
        
        public QuaroRio.Application.Screens.Screen.Texts texts;
        [UnityEngine.HeaderAttribute("Menu references")]
        public QuaroRio.Node name, update, score, currency;
        public QuaroRio.Application.Misc.DisplaySong song;
        public override void OnShow()
        {
            base.OnShow();
            // While the flag is false, the badge starts at scale 0 and red, waits 0.5 s, then
            // grows to scale 1 over 0.2 s before its pulse loop starts.
            if (!Storage.GetBool("update.store.1.1"))
            {
                update.Create(true);
                update.SetScale(0.0f);
                update.SetColor(1.0f, 0.0f, 0.0f, 1.0f);
                
                update.Sequence(
                    update.Delay(0.5f), 
                    update.Scale(0.2f, 1.0f), 
                    update.Finish(() => 
                    {
                        // Spawn runs both sequences together. Three 0.1 s pulses (scale 1.1 then
                        // 1.0) line up with white then red colour flashes, then a 2 s pause. Loops
                        // repeats the cycle, so each one lasts 0.6 + 2.0 = 2.6 s.
                        update.Spawn(
                            update.Sequence(update.Scale(0.1f, 1.1f), update.Scale(0.1f, 1.0f), update.Scale(0.1f, 1.1f), update.Scale(0.1f, 1.0f), update.Scale(0.1f, 1.1f), update.Scale(0.1f, 1.0f), update.Delay(2.0f), update.Loops()), 
                            update.Sequence(update.Color(0.1f, 1.0f, 1.0f, 1.0f, 1.0f), update.Color(0.1f, 1.0f, 0.0f, 0.0f, 1.0f), update.Color(0.1f, 1.0f, 1.0f, 1.0f, 1.0f), update.Color(0.1f, 1.0f, 0.0f, 0.0f, 1.0f), update.Color(0.1f, 1.0f, 1.0f, 1.0f, 1.0f), update.Color(0.1f, 1.0f, 0.0f, 0.0f, 1.0f), update.Delay(2.0f), update.Loops())
                        );
                    }));
            }

            // Only these previous states trigger the music fade; any other previous state skips
            // it.
            switch (controller.previousState)
            {
                case Controller.State.NONE:
                case Controller.State.GAME:
                case Controller.State.PROMOTION:
                    // The fade is queued through the screen's own Sequence with Finish, and its
                    // completion callback does nothing.
                    Sequence(Tweener_Misc.Finish(this, () => QuaroRio.Audio.Music.Fade(controller.environment.audio.menu, 1.0f, 0.0f, 1.0f, (UnityEngine.AudioSource source) => { })));
                    break;
            }
        }
        public override void OnHide()
        {
            // OnHide destroys score, every button including all three social ones, song and the
            // badge, whether or not they were created this time.
            base.OnHide();
            score.Destroy(true);
            buttons.start.Destroy(true);
            buttons.rate.Destroy(true);
            buttons.store.Destroy(true);
            buttons.more.Destroy(true);
            buttons.facebook.Destroy(true);
            buttons.twitter.Destroy(true);
            buttons.instagram.Destroy(true);
            song.Destroy(true);
            update.Destroy(true);
        }
        public override bool CustomShow()
        {
            controller.environment.background.Sequence(Tweener_Color.Fade(controller.environment.background, 0.5f, 0.8f));
            
            Create(true); // Create the current screen
            // OnShow runs here, before the nodes below are created, so the badge and music start
            // with the entrance rather than after it.
            OnShow();

            // Actions
            name.Create(true);
            // Each element starts invisible at a start position, then a MoveBy offset and a fade
            // to 1 run in parallel with OutElastic easing. For name this is y -310 moved by -157,
            // ending at -467, after a 0.1 s delay.
            name.SetFade(0.0f);
            name.SetPosition(0.0f, -310.0f);

            name.Spawn(
                name.Sequence(name.Delay(0.1f), name.MoveBy(0.6f, 0.0f, -157.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                name.Sequence(name.Delay(0.1f), name.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
            );

            score.Create(true);
            score.SetFade(0.0f);
            // Score starts at (90, 0) with no delay and ends at (90, -100).
            score.SetPosition(90.0f, 0.0f);

            score.Spawn(
                score.Sequence(score.Delay(0.0f), score.MoveBy(0.6f, 0.0f, -100.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                score.Sequence(score.Delay(0.0f), score.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
            );

            // Interactions are enabled at creation, so the button can be tapped while it is still
            // animating from y -400 to -200.
            buttons.start.Create(true); buttons.start.SetFade(0.0f); buttons.start.SetPosition(0.0f, -400.0f); buttons.start.SetInteractions(true);
            
            buttons.start.Spawn(
                buttons.start.Sequence(buttons.start.Delay(0.0f), buttons.start.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                buttons.start.Sequence(buttons.start.Delay(0.0f), buttons.start.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
            );

            // Rate rises from -580 to -380. Across the buttons the delays go 0, 0.1, 0.2, 0.3 and
            // 0.4 s, which staggers the entrance.
            buttons.rate.Create(true); buttons.rate.SetFade(0.0f); buttons.rate.SetPosition(0.0f, -580.0f); buttons.rate.SetInteractions(true);

            buttons.rate.Spawn(
                buttons.rate.Sequence(buttons.rate.Delay(0.1f), buttons.rate.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                buttons.rate.Sequence(buttons.rate.Delay(0.1f), buttons.rate.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
            );

            // Only one social button is created per showing, chosen by Math.Random(0, 2). All
            // three share the slot x -170, rising from y -760 to -560.
            switch (Math.Random(0, 2))
            {
                case 0 :
                    buttons.facebook.Create(true); buttons.facebook.SetFade(0.0f); buttons.facebook.SetPosition(-170.0f, -760.0f); buttons.facebook.SetInteractions(true);
                    buttons.facebook.Spawn(
                        buttons.facebook.Sequence(buttons.facebook.Delay(0.2f), buttons.facebook.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                        buttons.facebook.Sequence(buttons.facebook.Delay(0.2f), buttons.facebook.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
                    );
                    break;
                case 1 :
                    buttons.twitter.Create(true);  buttons.twitter.SetFade(0.0f); buttons.twitter.SetPosition(-170.0f, -760.0f); buttons.twitter.SetInteractions(true);
                    buttons.twitter.Spawn(
                        buttons.twitter.Sequence(buttons.twitter.Delay(0.2f), buttons.twitter.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                        buttons.twitter.Sequence(buttons.twitter.Delay(0.2f), buttons.twitter.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
                    );
                    break;
                case 2 :
                    buttons.instagram.Create(true); buttons.instagram.SetFade(0.0f); buttons.instagram.SetPosition(-170.0f, -760.0f); buttons.instagram.SetInteractions(true);
                    buttons.instagram.Spawn(
                        buttons.instagram.Sequence(buttons.instagram.Delay(0.2f), buttons.instagram.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                        buttons.instagram.Sequence(buttons.instagram.Delay(0.2f), buttons.instagram.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
                    );
                    break;
            }

            // Store takes the middle of the bottom row at x 0 with a 0.3 s delay, and more takes x
            // 170 with a 0.4 s delay. Both end at y -560.
            buttons.store.Create(true); buttons.store.SetFade(0.0f); buttons.store.SetPosition(0.0f, -760.0f); buttons.store.SetInteractions(true);
            buttons.store.Spawn(
                buttons.store.Sequence(buttons.store.Delay(0.3f), buttons.store.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                buttons.store.Sequence(buttons.store.Delay(0.3f), buttons.store.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
            );

            buttons.more.Create(true); buttons.more.SetFade(0.0f); buttons.more.SetPosition(170.0f, -760.0f); buttons.more.SetInteractions(true);
            buttons.more.Spawn(
                buttons.more.Sequence(buttons.more.Delay(0.4f), buttons.more.MoveBy(0.6f, 0.0f, 200.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f)),
                buttons.more.Sequence(buttons.more.Delay(0.4f), buttons.more.Fade(0.6f, 1.0f).SetEase(Ease.OutElastic, 0.0f, 0.6f))
            );

            // Song is created without any entrance tween.
            song.Create(true);
            return true;
        }
        public virtual void OnStart()
        {
            
        }
        [Beebyte.Obfuscator.SkipRenameAttribute]
        public virtual void OnRate()
        {
            QuaroRio.Platform.Media.OpenReview();
        }
        [Beebyte.Obfuscator.SkipRenameAttribute]
        public virtual void OnSong()
        {
            // Opens the store on tab 2 by reusing OnStore.
            this.OnStore(2);
        }
        [Beebyte.Obfuscator.SkipRenameAttribute]
        public virtual void OnStore(int index = 0)
        {
            // With the default index 0 the stored tab index is left untouched. A nonzero index is
            // written to Storage before ChangeState(STORE) runs inside the Hide callback.
            Hide(() => { if (index != 0) { Storage.SetInt("tab.index", index); } controller.ChangeState(Controller.State.STORE); });
        }
        [Beebyte.Obfuscator.SkipRenameAttribute]
        public virtual void OnMore()
        {
            // Switches to MORE only from inside the Hide callback, after Hide is given it.
            Hide(() => { controller.ChangeState(Controller.State.MORE); });
        }
        [Beebyte.Obfuscator.SkipRenameAttribute]
        public virtual void OnFacebook()
        {
            // These open the publisher pages, while More's social handlers call the other Media
            // methods.
            QuaroRio.Platform.Media.OpenPublisherFacebook();
        }
        [Beebyte.Obfuscator.SkipRenameAttribute]
        public virtual void OnTwitter()
        {
            QuaroRio.Platform.Media.OpenPublisherTwitter();
        }
        [Beebyte.Obfuscator.SkipRenameAttribute]
        public virtual void OnInstagram()
        {
            QuaroRio.Platform.Media.OpenPublisherInstagram();
        }
    }
}
