/*
 * Shows one notification at a time. Show first hides the current notification, and only once that
 * hide finishes does it pick the notification for the requested type and show it.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Popups;

using UnityEngine;

namespace QuaroRio.Application
{
    public class ControllerNotifications : Entity
    {
        public enum Type
        {
            NONE,
            SCORE,
            SKIN,
            MISSION
        }

        [Header("Notifications Controller references")]
        public Notification score;
        public Notification skin;
        public Notification mission;
		public Notification endless;

        protected Notification current;

        public virtual void Show(Type type)
        {
            Hide(() =>
            {
                // NONE matches no case, so current stays unchanged and that notification is shown
                // again; if none has been shown yet, current is null.
                switch (type)
                {
                    case Type.SCORE:
                    {
                        current = score;
                        break;
                    }
                    case Type.SKIN:
                    {
                        current = skin;
                        break;
                    }
                    case Type.MISSION:
                    {
                        current = mission;
                        break;
                    }
                }

                current.Show(null);
            });
        }

        public virtual void Hide(System.Action action)
        {
            // When nothing is current or current is not created, action runs at once, so the
            // callback is still called, and action must not be null.
            if (current != null && current.states.create)
            {
                current.Hide(() =>
                {
                    action();
                });
            }
            else action();
        }
    }
}
