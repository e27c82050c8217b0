/*
 * Gives popups a show/hide lifecycle on top of Node's create and destroy, with an optional
 * callback for each change. Show and Hide store the callback and let a subclass take over through
 * CustomShow or CustomHide. Otherwise they call Create or Destroy, followed by OnShow or OnHide,
 * which run the stored callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace QuaroRio.Popups
{
    /**
     *  \brief Popup.
     */
    public class Popup : Node
    {
        /**
        *  Show popup
        *  \fn Show() 
        *  \return void
        */
        protected System.Action showAction;
        protected System.Action hideAction;

        public void Show(System.Action action = null)
        {
            // The call is ignored when the popup is already created or while a "tween.show" tween
            // exists; the action is then dropped, not called.
            if (states.create == false && GetTween("tween.show") == null)
            {
                showAction = action;
                // A subclass returning true takes over showing; the stored action then runs only
                // when that subclass calls OnShow.
                if (CustomShow() == false)
                {
                    Create();
                    OnShow();
                }
            }
        }
        /**
        *  Hide popup
        *  \fn Hide() 
        *  \return void
        */
        public void Hide(System.Action action = null)
        {
            // Mirrors Show: the call is ignored when the popup is not created or a "tween.hide"
            // tween exists, and the action is not called.
            if (states.create == true && GetTween("tween.hide") == null)
            {
                hideAction = action;

				if (CustomHide() == false)
                {
                    Destroy();
                    OnHide();
                }
            }
        }
        /**
        *  Toogle popup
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
        *  Custom process for toogle popup
        *  \fn CustomShow() 
        *  \return boolean
        */
		public virtual bool CustomShow(){
			return false;
		}
		/**
       *  Custom process for toogle popup
       *  \fn CustomHide() 
       *  \return boolean
       */
		public virtual bool CustomHide(){
			return false;
		}

		public virtual void OnShow()
        {
            if (showAction != null)
            {
                showAction();
                // Cleared after the call, so a later OnShow does not run it again.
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
            if (Input.GetKeyDown(KeyCode.Escape)){ Debug.Log("Popup back");}
        }
    }
}
