/*
 * Owns a set of child generator components and keeps each one creating content near the character.
 * OnMenu and OnGame reset them for certain previous states and then mark every child active. Reset
 * returns every child's position to the origin. UpdateComponents, run only from the menu, prepare
 * and game updates, calls Create on every child again and again until none reports that it still
 * needs to generate. Every direct child must carry a Generators.Components, or these loops throw a
 * NullReferenceException.
 */
using UnityEngine;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Generators;
using DG.Tweening;

namespace QuaroRio.Application
{
    public class Generator : Entity
    {
        [Header("Generator refrences")]
        public Components components;
        [System.Serializable]
        public struct Components
        {
            public Generators.Plate plate;
        }

        [Header("Generator settings")]
        public float distance;
        public Generator() { }

        public virtual void OnMenu()
        {
            // A reset happens only when the previous state is NONE, MENU, GAME or PROMOTION. Any
            // other state keeps the existing components.
            switch(controller.previousState)
            {
                case Controller.State.NONE:
                case Controller.State.MENU:
                case Controller.State.GAME:
                case Controller.State.PROMOTION:
                    Reset();
                    break;
            }

            foreach (Transform child in transform)
            {
                var component = child.GetComponent<Generators.Components>();
                component.active = true;
            }
        }

        public virtual void OnPrepare()
        {

        }

        public virtual void OnGame()
        {
            // OnGame resets for NONE, MENU, FINISH and REVIVE, which is a different set from
            // OnMenu's.
            switch (controller.previousState)
            {
                case Controller.State.NONE:
                case Controller.State.MENU:
                case Controller.State.FINISH:
                case Controller.State.REVIVE:
                    Reset();
                    break;
            }

            foreach (Transform child in transform)
            {
                var component = child.GetComponent<Generators.Components>();
                component.active = true;
            }
        }

        public virtual void OnFinish()
        {
            Reset();
        }

        public virtual void OnRevive()
        {

        }

        public virtual void OnLose()
        {
            
        }

        public virtual void OnStore()
        {

        }

        public virtual void OnRent() 
        {
            
        }

        public virtual void OnMore()
        {
            
        }

        public virtual void OnWheel()
        {
            
        }

        public virtual void OnCapture()
        {
            
        }

        public virtual void OnPromotion()
        {
            
        }

        public virtual void Reset()
        {
            foreach (Transform child in transform)
            {
                var component = child.GetComponent<Generators.Components>();
                component.Reset();
            }
        }

        public virtual void UpdateMenu()
        {
            UpdateComponents();
        }

        public virtual void UpdatePrepare()
        {
            UpdateComponents();
        }

        public virtual void UpdateGame()
        {
            UpdateComponents();
        }

        /// <summary>
        /// This is empty, so no content is generated in this state or in the states whose Update*
        /// methods follow.
        /// </summary>
        public virtual void UpdateFinish()
        {
            
        }

        public virtual void UpdateRevive()
        {
            
        }

        public virtual void UpdateStore()
        {
             
        }

        public virtual void UpdateRent()
        {
            
        }

        public virtual void UpdateMore()
        {
             
        }

        public virtual void UpdateWheel()
        {
            
        }

        public virtual void UpdateCapture()
        {
            
        }

        public virtual void UpdatePromotion()
        {
            
        }

        public virtual void UpdateComponents()
        {
            // Each pass calls Create on every child. The loop ends after a pass in which no
            // child's State is true. Ending depends on Create moving position or clearing active,
            // because the base Create changes neither.
            bool completed = false;
            while (!completed)
            {
                completed = true;
                for (int i = 0; i < transform.childCount; i++)
                {
                    Generators.Components component = transform.GetChild(i).GetComponent<Generators.Components>();
                    component.Create();
                    if (component.State())
                    {
                        completed = false;
                    }
                }
            }
        }
    }
}

namespace QuaroRio.Application.Generators
{
    /// <summary>
    /// A generator's base component. active and position gate whether it still needs to create, and
    /// Create does nothing until a subclass overrides it.
    /// </summary>
    public class Components : MonoBehaviour
    {
        [Header("Component references")]
        public Controller controller;

        [Header("Component settings")]
        public bool active;
        public Vector3 position;

        public virtual void Reset()
        {
            position.x = 0;

            position.y = 0;

            position.z = 0;
        }

        public virtual void Create()
        {
            
        }

        public virtual bool State()
        {
            // Compares position.y with the character's height relative to the environment parent.
            // Example: distance 20, character Y 15, parent Y 0 and position.y 30 give 15, which is
            // under 20, so the result is true.
            return active && Math.Abs(position.y - (controller.character.transform.position.y - controller.environment.parent.transform.position.y)) < controller.generator.distance;
        }

        public virtual Vector3 GetPosition()
        {
            return position;
        }
    }
}
