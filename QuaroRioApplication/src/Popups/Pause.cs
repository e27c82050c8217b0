/*
 * Pause popup that shows resume and restart buttons and a title over a dimmed background, and
 * animates each element in and out with elastic tweens. CustomShow creates the popup and fades its
 * elements in. CustomHide turns the buttons off, plays the exit tweens and, 0.5 seconds later,
 * runs OnHide and destroys the popup. OnClose and OnRestart are the two exits, and both go through
 * Hide. OnClose then resumes the controller, while OnRestart resets it and starts a new game
 * behind a full-screen foreground fade.
 */
namespace QuaroRio.Application.Popups
{
    using QuaroRio.Entities;
    using System;
    using static Node_Color;
    using static Node_Position;

    public class Pause : Popup
    {
        [System.Serializable]
        public struct Buttons
        {
            public QuaroRio.Entities.Button resume, restart;
        }

        [System.Serializable]
        public struct Texts
        {
            public QuaroRio.Entities.Text title;
        }

        [UnityEngine.Header("Pause references")]
        public Buttons buttons;
        public Texts texts;
        /// <summary>
        /// This popup fades the dimming layer in and out but does not create or destroy it.
        /// </summary>
        public Node background;

        public Pause() : base()
        {
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
            buttons.resume.Destroy(true);
            buttons.restart.Destroy(true);
        }

        public override bool CustomShow()
        {
            // The background fades to 0.8 opacity over 0.5 seconds, so the scene behind stays
            // partly visible.
            background.Sequence(Tweener_Color.Fade(background, 0.5d, 0.8d));
            Create(true);
            OnShow();

            buttons.resume.Create(true);
            // Each element starts invisible and offset, then moves and fades in at the same time.
            // Resume starts at y -120 and MoveBy 200 brings it to y 80. Restart goes from -300 to
            // -100 after a 0.1 second delay, so it arrives just after resume.
            SetFade(buttons.resume, 0d);
            SetPosition(buttons.resume, 0d, -120d);
            buttons.resume.SetInteractions(true);
            buttons.resume.Spawn(
                buttons.resume.Sequence(buttons.resume.Delay(0d), Tweener_Move.MoveBy(buttons.resume, 0.6d, 0d, 200d).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)),
                buttons.resume.Sequence(buttons.resume.Delay(0d), Tweener_Color.Fade(buttons.resume, 0.6d, 1d).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)));

            buttons.restart.Create(true);
            SetFade(buttons.restart, 0d);
            SetPosition(buttons.restart, 0d, -300d);
            buttons.restart.SetInteractions(true);
            buttons.restart.Spawn(
                buttons.restart.Sequence(buttons.restart.Delay(0.1d), Tweener_Move.MoveBy(buttons.restart, 0.6d, 0d, 200d).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)),
                buttons.restart.Sequence(buttons.restart.Delay(0.1d), Tweener_Color.Fade(buttons.restart, 0.6d, 1d).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)));

            texts.title.Create(true);
            SetFade(texts.title, 0d);
            // The title also starts at y -300, but it moves by -200, so it travels downward, the
            // opposite way to the buttons.
            SetPosition(texts.title, 0d, -300d);
            texts.title.Spawn(
                texts.title.Sequence(texts.title.Delay(0.1d), Tweener_Move.MoveBy(texts.title, 0.6d, 0d, -200d).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)),
                texts.title.Sequence(texts.title.Delay(0.1d), Tweener_Color.Fade(texts.title, 0.6d, 1d).SetEase(DG.Tweening.Ease.OutElastic, 0f, 0.6f)));

            return true;
        }

        public override bool CustomHide()
        {
            // Interactions are turned off first so a button cannot be pressed while it animates
            // out. StopTweens clears any show tween still running before the exit tweens start.
            buttons.resume.SetInteractions(false);
            buttons.resume.StopTweens(false);
            // Resume leaves after 0.2 seconds and restart after 0.1, the reverse of their entry
            // order. Each exit has ended by 0.4 seconds, inside the 0.5 second delay before OnHide
            // and Destroy run.
            buttons.resume.Spawn(
                buttons.resume.Sequence(buttons.resume.Delay(0.2d), Tweener_Move.MoveBy(buttons.resume, 0.2d, 0d, -100d).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f)),
                buttons.resume.Sequence(buttons.resume.Delay(0.2d), Tweener_Color.Fade(buttons.resume, 0.2d, 0d).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f)));

            buttons.restart.SetInteractions(false);
            buttons.restart.StopTweens(false);
            buttons.restart.Spawn(
                buttons.restart.Sequence(buttons.restart.Delay(0.1d), Tweener_Move.MoveBy(buttons.restart, 0.2d, 0d, -100d).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f)),
                buttons.restart.Sequence(buttons.restart.Delay(0.1d), Tweener_Color.Fade(buttons.restart, 0.2d, 0d).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f)));

            texts.title.StopTweens(false);
            texts.title.Spawn(
                texts.title.Sequence(texts.title.Delay(0.1d), Tweener_Move.MoveBy(texts.title, 0.2d, 0d, 100d).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f)),
                texts.title.Sequence(texts.title.Delay(0.1d), Tweener_Color.Fade(texts.title, 0.2d, 0d).SetEase(DG.Tweening.Ease.InElastic, 0f, 0.6f)));

            Sequence(Tweener_Delay.Delay(this, 0.5d), Tweener_Misc.Finish(this, () =>
            {
                OnHide();
                Destroy(true);
            }));

            background.Sequence(Tweener_Color.Fade(background, 0.45d, 0d));

            return true;
        }

        public virtual void OnClose()
        {
            Hide(() =>
            {
                controller.Resume();
            });
        }

        public virtual void OnRestart()
        {
            // The foreground is created and faded to full opacity over 0.2 seconds, so it covers
            // the screen before the popup hides and the game is reset.
            controller.environment.foreground.Create(true);
            controller.environment.foreground.StopTweens(false);
            controller.environment.foreground.Sequence(Tweener_Color.Fade(controller.environment.foreground, 0.2d, 1d), Tweener_Misc.Finish(controller.environment.foreground, () =>
            {
                Hide(() =>
                {
                    // The fade back out starts here, but the reset below runs at once in the same
                    // callback. So the character is destroyed and the GAME state is requested
                    // while the foreground is still opaque.
                    controller.environment.foreground.Sequence(Tweener_Color.Fade(controller.environment.foreground, 0.2d, 0d), Tweener_Misc.Finish(controller.environment.foreground, () =>
                    {
                        controller.environment.foreground.Destroy(true);
                    }));
                    controller.counter.nextLevel = false;
                    // State is set to NONE before ChangeState(GAME) is called.
                    controller.state = Controller.State.NONE;
                    controller.character.Destroy(true);
                    controller.Resume();
                    controller.ChangeState(Controller.State.GAME);
                });
            }));
        }
    }
}
