/*
 * Gives screens the same show/hide lifecycle as popups, built on Node's create and destroy with a
 * callback that OnShow or OnHide runs once. Unlike Popup, Show on a screen that is already
 * created, or Hide on one that is not, calls the action at once, so callers can chain steps
 * whatever the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace QuaroRio.Screens
{
    /**
     *  \brief Screen.
     */
    public class Screen : Node
    {

        /**
        *  Show screen
        *  \fn Show() 
        *  \return void
        */
        protected System.Action showAction;
        protected System.Action hideAction;

        public void Show(System.Action action = null)
        {
            if (states.create == false)
            {
                // While a "tween.show" tween exists, the call is ignored and the action is
                // dropped.
                if (GetTween("tween.show") == null)
                {
                    showAction = action;
                    if (CustomShow() == false)
                    {
                        // Create runs before OnShow, so the action sees the screen already
                        // created.
                        Create();
                        OnShow();
                    }
                }
            }
            else
            {
                // Already shown: the action runs immediately instead of waiting for OnShow.
                if (action != null) action();
            }
        }
        /**
        *  Hide screen
        *  \fn Hide() 
        *  \return void
        */
        public void Hide(System.Action hide = null)
        {
            if (states.create)
            {
                if (GetTween("tween.hide") == null)
                {
                    hideAction = hide;
                    // A subclass returning true handles hiding itself, and hideAction waits until
                    // it calls OnHide.
                    if (CustomHide() == false)
                    {
                        Destroy();
                        OnHide();
                    }
                }

            }
            else
            {
                // Already hidden: the callback runs immediately.
                if (hide != null) hide();
            }
        }
        /**
        *  Toogle screen
        *  \fn Toogle() 
        *  \return void
        */
        public void Toogle(System.Action action = null)
        {
            if (states.create)
            {
                Hide(action);
            }
            else
            {
                Show(action);
            }
        }
        /**
		*  Custom process for toogle screen.
		*  \fn CustomShow() 
		*  \return boolean
		*/
		public virtual bool CustomShow()
        {
            return false;
        }
        /**
		*  Custom process for toogle wecreen.
		*  \fn CustomHide() 
		*  \return boolean
		*/
		public virtual bool CustomHide()
        {
            return false;
        }

        public virtual void OnShow()
        {
            if (showAction != null)
            {
                showAction();
                showAction = null;
            }
        }
        public virtual void OnHide()
        {
            if (hideAction != null)
            {
                hideAction();
                hideAction = null;
            }
        }

        protected override void Update()
        {
            base.Update();
            // Escape only writes a log line here; subclasses that need back handling must add it.
            if (Input.GetKeyDown(KeyCode.Escape)) { Debug.Log("Screen back"); }
        }
    }
}
