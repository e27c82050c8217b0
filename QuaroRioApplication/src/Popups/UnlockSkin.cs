/*
 * Shows a popup for a platform skin while the game is paused, with the wording picked by an
 * UnlockType. Show pauses the environment and controller and keeps the type, and OnHide resumes
 * the controller, so the two always come as a pair. CustomShow refreshes the environment indexes,
 * works out which plate texture and mesh to show, then sets the title and description text from
 * the stage counter or the unlock progress. CustomHide animates the children out and, after 0.5 s,
 * runs OnHide and Destroy.
 */
using DG.Tweening;
using QuaroRio.Audio;
using QuaroRio.Entities;
using System;
using UnityEngine;

namespace QuaroRio.Application.Popups
{
    public class UnlockSkin : Popup
    {
        /// <summary>
        /// NONE is the default and gives the congratulation text and the current plate. Either
        /// other value shows the next plate.
        /// </summary>
        public enum UnlockType
        {
            NONE,
            UNLOCKED,
            NEXTSKIN
        }

        [Serializable]
        public struct Buttons
        {
            public Button close;
        }

        [Serializable]
        public struct Texts
        {
            public Text title;
            public Text desc;
        }

        [Serializable]
        public struct Audio
        {
            public AudioSource action;
        }

        [Header("UnlockSkin references")]
        public Buttons buttons;

        public Texts texts;

        [Header("UnlockSkin references")]
        public Node background;
        public Node decoration;

        public Node element;

        [Header("UnlockSkin audio references")]
        public Audio audio;

        /// <summary>
        /// Set by Show and read in CustomShow, both for the plate choice and for the text switch.
        /// </summary>
        private UnlockType unlockType;

        public override void OnShow()
        {
            base.OnShow();
        } // End of OnShow

        public override void OnHide()
        {
            base.OnHide();
            buttons.close.Destroy();
            // Balances the SetPause(true) done in Show.
            controller.Resume();
        } // End of OnHide

        public virtual void Show(System.Action action, UnlockType unlockType = UnlockType.NONE)
        {
            hideAction = action;

            // The environment and the controller are both paused before the popup appears.
            controller.environment.OnPause(false);
            controller.SetPause(true);

            this.unlockType = unlockType;
            base.Show();
            Sound.Play(audio.action);
        } // End of Show

        public override bool CustomShow()
        {
            base.Create(true);
            OnShow();

            // The indexes are refreshed first, so index.skin below reflects the current
            // environment state.
            controller.environment.UpdateIndexes();
            // The skin index minus 2002 goes to Math.Range with 0 and the last skinPool index,
            // which gives the pool slot for both the mesh and the plate count.
            int skinPoolIndex = Math.Range(controller.environment.index.skin - 2002, 0, controller.elements.skinPool.Length - 1);
            int plateIndex = controller.counter.values.plateIndex % controller.elements.skinPool[skinPoolIndex].plates;

            // With any type other than NONE, the next plate is previewed. For example, counter 2
            // with 3 plates shows plate 2 for NONE, otherwise (2+1)%3 = 0.
            if (unlockType != UnlockType.NONE)
                plateIndex = (controller.counter.values.plateIndex + 1) % controller.elements.skinPool[skinPoolIndex].plates;

            string newSkin = "Platform/" + controller.environment.index.skin + "/" + plateIndex;

            element.Create(true);

            element.GetComponent<MeshFilter>().mesh = controller.environment.GetSkinScheme(skinPoolIndex).meshFilter.sharedMesh;
            element.SetTexture(newSkin);
            element.SetScale(0);
            element.SetRotation(-45, -60, 0);

            // After a 0.2 s delay the platform scales to 20 per axis, and a restarting loop sways
            // its Y rotation between 60 and -60.
            element.Spawn(
                element.Sequence(element.Delay(.200f), element.Scale(.600f, 20.000f, 20.000f, 20.000f).SetEase(Ease.OutElastic, 0f, .6f)),
                element.Sequence(element.Sequence(element.Rotate(3.00f, -45f, 60f, 0f), element.Rotate(3.00f, -45.000f, -60.000f, 0.000f),
                element.Loops(LoopType.Restart)))
            );

            texts.title.Create(true);

            texts.title.SetFade(0);
            texts.title.SetPosition(0, -300);

            texts.title.Spawn(
                texts.title.Sequence(texts.title.MoveBy(.600f, 0, -200).SetEase(Ease.OutElastic, 0f, .6f)),
                texts.title.Sequence(texts.title.Fade(.600f, 1.000f).SetEase(Ease.OutElastic, 0f, .6f))
            );

            texts.desc.Create(true);

            texts.desc.SetFade(0);

            texts.desc.Sequence(texts.desc.Fade(.600f, 1.000f).SetEase(Ease.OutElastic, 0f, .6f));

            // The number of stages still needed, taken as the counter's maximum minus the stages
            // counted so far.
            int stageCountLeft = controller.counter.StageCountMax - controller.counter.values.stageCounter;

            switch (unlockType)
            {
                case UnlockType.NEXTSKIN:
                    texts.title.SetText("UNLOCK NEW SKIN");
                    // Only an exact count of 1 gets the singular sentence; any other value,
                    // including 0 or a negative, uses "more stages".
                    if (stageCountLeft == 1)
                        texts.desc.SetText("Only " + stageCountLeft + " stage left to unlock");
                    else
                        texts.desc.SetText("Only " + stageCountLeft + " more stages to unlock");
                    break;
                case UnlockType.UNLOCKED:
                    texts.title.SetText("NEXT SKIN");
                    // The plural "s" is added only when more than one stage is left, so both 1 and
                    // 0 read "stage".
                    texts.desc.SetText(stageCountLeft + " stage" + (stageCountLeft > 1 ? "s" : string.Empty) + " left to use");
                    break;
                default:
                    texts.title.SetText("CONGRATULATION");
                    // Reads as unlocked plates over the current skin's plate total plus the skin
                    // name, for example "2/5 <name> Skins Unlocked".
                    texts.desc.SetText(
                        controller.counter.GetUnlockPlateCount() + "/" +
                        controller.environment.GetCurrentSkin().plates + " " +
                        controller.environment.GetSkinName() + " Skins Unlocked");
                    break;
            } // End of switch

            // The background fades to 0.8 alpha so the paused game shows dimly behind the popup.
            background.Sequence(background.Fade(.25f, .8f));

            decoration.Create(true);

            decoration.SetFade(0);
            decoration.SetScale(0);
            decoration.SetRotation(0);

            decoration.Spawn(
                decoration.Sequence(decoration.Delay(.30f), decoration.Fade(.6f, .4f).SetEase(Ease.OutElastic, 0f, .6f)),
                decoration.Sequence(decoration.Delay(.30f), decoration.Scale(.6f, 1f).SetEase(Ease.OutElastic, 0f, .6f)),
                decoration.Sequence(decoration.RotateBy(1f, 0, 0, 10f), decoration.Loops(LoopType.Incremental))
            );

            buttons.close.Create(true);

            buttons.close.SetFade(0);
            buttons.close.SetScale(1);
            buttons.close.SetPosition(0, 300);
            // The close button becomes interactive right away, while its fade-in and move up by
            // 200 wait 1 s.
            buttons.close.SetInteractions(true);

            buttons.close.Spawn(
                buttons.close.Sequence(buttons.close.Delay(1.00f), buttons.close.Fade(.6f, 1.00f).SetEase(Ease.OutElastic, 0f, .6f)),
                buttons.close.Sequence(buttons.close.Delay(1.00f), buttons.close.MoveBy(.6f, 0, 200f).SetEase(Ease.OutElastic, 0f, .6f))
            );

            return true;
        } // End of CustomShow

        public override bool CustomHide()
        {
            background.Sequence(background.Delay(.30f), background.Fade(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f));

            decoration.StopTweens(false);
            decoration.Sequence(decoration.Fade(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f));

            texts.desc.StopTweens(false);
            texts.desc.Sequence(texts.desc.Fade(.2f, 0).SetEase(Ease.InElastic, 0f, .6f));

            texts.title.StopTweens(false);
            texts.title.Spawn(
                texts.title.Sequence(texts.title.MoveBy(.2f, 0, 800).SetEase(Ease.InElastic, 0f, .6f)),
                texts.title.Sequence(texts.title.Fade(.2f, 0).SetEase(Ease.InElastic, 0f, .6f))
            );

            element.StopTweens(false);
            element.Spawn(
                element.Sequence(element.Delay(.200f), element.Fade(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f)),
                element.Sequence(element.Delay(.200f), element.Scale(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f))
            );

            // Interactions are disabled first so the close button cannot fire again during the 0.2
            // s exit.
            buttons.close.SetInteractions(false);

            buttons.close.StopTweens(false);
            buttons.close.Spawn(
                buttons.close.Sequence(buttons.close.Delay(0.00f), buttons.close.MoveBy(.2f, 0, -100f).SetEase(Ease.InElastic, 0f, .6f)),
                buttons.close.Sequence(buttons.close.Delay(0.00f), buttons.close.Fade(.2f, 0).SetEase(Ease.InElastic, 0f, .6f))
            );

            // After 0.5 s, long enough for the background's 0.3 s delay plus 0.2 s fade, OnHide
            // runs first, which resumes the controller, and then Destroy.
            Sequence(Delay(.5f), Finish(() =>
            {
                OnHide();
                Destroy();
            }));

            return true;
        } // End of CustomHide

        public virtual void OnClose()
        {
            // Passes on the callback stored by Show.
            Hide(hideAction);
        } // End of OnClose
    } // End of UnlockSkin
} // End of QuaroRio.Application.Popups
