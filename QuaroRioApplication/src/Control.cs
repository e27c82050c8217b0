using UnityEngine;
using UnityEngine.EventSystems;
using QuaroRio.Application.Entities;

namespace QuaroRio.Application
{
    /// <summary>
    /// The play area: holds whether the pointer is down and turns the tower while the ball plays.
    /// The first press on the main menu starts the run; presses are ignored while paused or in any
    /// other state.
    /// </summary>
    public class Control : Entity, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Degrees per second the tower turns about Y, so a different arch comes under the ball.
        /// </summary>
        [Header("Control settings")]
        public float speed;

        [HideInInspector]
        public bool pointerDown;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (controller.IsPause())
            {
                return;
            }

            switch (controller.state)
            {
                case Controller.State.MENU:
                    controller.screens.game.HideMainMenu();
                    controller.screens.menu.Hide();
                    controller.ChangeState(Controller.State.GAME);
                    pointerDown = true;
                    break;
                case Controller.State.GAME:
                    // A run entered from the store shows the main menu, and the menu screen when
                    // the store was opened from the game screen's settings, until the first press.
                    controller.screens.game.HideMainMenu();
                    controller.screens.menu.Hide();
                    pointerDown = true;
                    break;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pointerDown = false;
        }

        /// <summary>
        /// The current scheme's ball colour.
        /// </summary>
        public virtual Color GetColor()
        {
            return controller.environment.GetColor();
        }

        // Every state change lets the pointer go, so a hold never carries into another state.
        public virtual void OnGame() { pointerDown = false; }
        public virtual void OnFinish() { pointerDown = false; }
        public virtual void OnRevive() { pointerDown = false; }
        public virtual void OnStore() { pointerDown = false; }
        public virtual void OnRent() { pointerDown = false; }
        public virtual void OnMore() { pointerDown = false; }
        public virtual void OnWheel() { pointerDown = false; }
        public virtual void OnCapture() { pointerDown = false; }
        public virtual void OnPromotion() { pointerDown = false; }
        public virtual void OnLose() { pointerDown = false; }

        public virtual void UpdateMenu()
        {
            Turn();
        }

        public virtual void UpdatePrepare() { }

        /// <summary>
        /// Also run once by Environment.OnPause: a paused game lets the pointer go and stops the
        /// tower.
        /// </summary>
        public virtual void UpdateGame()
        {
            if (controller.IsPause())
            {
                pointerDown = false;
                return;
            }

            Turn();
        }

        public virtual void UpdateFinish() { }
        public virtual void UpdateRevive() { }
        public virtual void UpdateStore() { }
        public virtual void UpdateRent() { }
        public virtual void UpdateMore() { }
        public virtual void UpdateWheel() { }
        public virtual void UpdateCapture() { }
        public virtual void UpdatePromotion() { }

        protected virtual void Turn()
        {
            controller.environment.parent.transform.Rotate(0, speed * Time.deltaTime, 0);
        }
    }
}
