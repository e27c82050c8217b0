/*
 * Shows a popup for a newly unlocked ball, skin or song, animates it in and out, and runs a
 * caller-supplied callback when it closes. Show stores the item type and index, changes the store
 * item's state and plays a sound. CustomShow uses the stored type to pick one of three displays,
 * each with its own title, and adds the shared background, decoration and close button. OnClose
 * calls Hide with the stored callback. CustomHide animates every part out and, after 0.5 seconds,
 * calls OnHide and destroys the popup.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;
using QuaroRio.Entities;
using QuaroRio.Audio;
using QuaroRio.Application.Misc;
using Text = QuaroRio.Entities.Text;

namespace QuaroRio.Application.Popups
{
    /// <summary>
    /// UnlockIndex (on unlock event, displays the unlocked object)
    /// </summary>
    public class UnlockIndex : Popup
    {
        [Header("UnlockIndex references")]
        public Buttons buttons;//Reference to Popup's objects
        /// <summary>
        /// Holds the popup's one button, close, which is set up in CustomShow, disabled and
        /// animated out in CustomHide, and destroyed in OnHide.
        /// </summary>
        [Serializable] public struct Buttons {
            public Button close;
        }
        /// <summary>
        /// One title per item type: title1 goes with BALL, title2 with SKIN and title3 with SONG,
        /// matching element1, element2 and element3.
        /// </summary>
        public Texts texts;
        [Serializable]
        public struct Texts {
            public Text title1;//Reference to Popup's title1
            public Text title2;//Reference to Popup's title2
            public Text title3;//Reference to Popup's title3
        }

        [Header("UnlockIndex references")]
        public Node background;
        public Node decoration;//The background decoration to the unlocked object
        public Node element1;//Reference to the unlocked ball display
        public Node element2;//Reference to the unlocked skin display
        public Node element3;//Reference to the unlocked level display

        [Header("UnlockIndex audio references")]
        public Audio audio;
        [Serializable] public struct Audio {
            public AudioSource action;//Reference to Popup's general unlocked object sound
        }

        /// <summary>
        /// Set by Show and read by CustomShow to choose which element and title to build.
        /// </summary>
        protected Item.Type type;
        /// <summary>
        /// For BALL and SKIN it becomes part of a texture path; for SONG it indexes
        /// controller.controllers.songs.levels.
        /// </summary>
        protected int index;

        /// <summary>
        /// Called once, on initialization
        /// </summary>
        public UnlockIndex() : base() {
            
        }
        /// <summary>
        /// Called when this object is shown
        /// </summary>
        public override void OnShow()
        {
            // Only the base behaviour runs here; CustomShow calls OnShow right after Create(true).
            base.OnShow();
            
        }
        /// <summary>
        /// Called when this object is hidden
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            // OnHide is called from the Finish callback in CustomHide, just before Destroy, so the
            // close button is removed along with the popup.
            buttons.close.Destroy();
        }
        /// <summary>
        /// Called by programmer when this object must be shown
        /// </summary>
        /// <param name="index">The index of the object to be shown</param>
        /// <param name="type">the type of this object</param>
        public virtual void Show(int index, Item.Type type, System.Action action) {
            // The callback is kept until OnClose passes it to Hide.
            this.hideAction = action;
            // type and index must be stored before base.Show(), because CustomShow switches on
            // type and reads index.
            this.index = index;
            this.type = type;
            switch (type)
            {
                // Songs are set to NORMAL; every other type is set to SELECTED, so an unlocked
                // ball or skin becomes the selected one.
                case Item.Type.SONG:
                    controller.controllers.store.GetItemByIndex(type, index).ChangeState(controller, Item.State.NORMAL);
                    break;
                default:
                    controller.controllers.store.GetItemByIndex(type, index).ChangeState(controller, Item.State.SELECTED);
                    break;
            }
            // The store state change comes before base.Show(), and the unlock sound plays after
            // it.
            base.Show();
            Sound.Play(audio.action);
        }
        /// <summary>
        /// Called for animating this object on Show()
        /// </summary>
        /// <returns></returns>
        public override bool CustomShow()
        {
            //Base creation
            Create(true);
            // OnShow runs after the popup's own Create(true) and before any child is created or
            // animated.
            OnShow();

            //Keys creation
            switch (type)
            {
                // Ball display: the texture is loaded from "Balls/" plus the index, so index 4
                // gives "Balls/4". The ball starts invisible at scale 0. After 0.2 s it grows to
                // 300 and fades in over 0.6 s, while a third sequence turns it by -90 on Y every 3
                // s, loop after loop.
                case Item.Type.BALL:
                    element1.Create(true);
                    element1.SetTexture("Balls/" + index);
                    element1.SetFade(0);
                    element1.SetScale(0);
                    element1.Spawn(
                        element1.Sequence(element1.Delay(0.2f), element1.Scale(0.6f, 300).SetEase(Ease.OutElastic, 0, 0.6f)),
                        element1.Sequence(element1.Delay(0.2f), element1.Fade(0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f)),
                        element1.Sequence(element1.RotateBy(3, 0, -90, 0), element1.Loops(LoopType.Incremental)) 
                        );

                    // Title entrance used by all three types: it starts invisible at (0, -300),
                    // moves by -200 to (0, -500) and fades in over 0.6 s.
                    texts.title1.Create(true);
                    texts.title1.SetFade(0);
                    texts.title1.SetPosition(0, -300);
                    texts.title1.Spawn(
                        texts.title1.Sequence(texts.title1.MoveBy(0.6f, 0, -200).SetEase(Ease.OutElastic, 0, 0.6f)),
                        texts.title1.Sequence(texts.title1.Fade(0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f))
                        );
                    break;
                    
                case Item.Type.SKIN:
                    // The offset index - 2002 is passed to Math.Range with the bounds 0 and
                    // skinPool.Length - 1 to get the skin pool slot, so index 2005 gives an offset
                    // of 3.
                    int skinPoolIndex = Math.Range(0, index - 2002, controller.elements.skinPool.Length - 1);
                    // The saved plate index wraps by the number of plates in that skin, so a saved
                    // plateIndex of 7 with 3 plates picks plate 1.
                    int plateIndex = controller.counter.values.plateIndex % controller.elements.skinPool[skinPoolIndex].plates;
                    // The texture path keeps the unclamped index while the mesh uses the clamped
                    // skinPoolIndex, so both must refer to the same skin for the mesh and texture to
                    // match.
                    string bundle = "Platform/" + index + "/" + plateIndex;
                    //Mesh and texture
                    element2.Create(true);
                    // The mesh comes from the skin scheme for skinPoolIndex, while the texture
                    // path in bundle uses the raw index.
                    element2.GetComponent<MeshFilter>().mesh = controller.environment.GetSkinScheme(skinPoolIndex).meshFilter.sharedMesh;
                    element2.SetTexture(bundle);

                    element2.SetScale(0);
                    // The skin starts at rotation (-45, -60, 0). The looping sequence turns it to
                    // Y 60 and back to Y -60, 3 s each, and Restart repeats this swing.
                    element2.SetRotation(-45, -60, 0);
                    element2.Spawn(
                        element2.Sequence(element2.Delay(0.2f), element2.Scale(0.6f, 20, 20, 20).SetEase(Ease.OutElastic, 0, 0.6f)),
                        element2.Sequence(element2.Sequence(
                            element2.Rotate(3, -45, 60, 0), 
                            element2.Rotate(3, -45, -60, 0),
                            element2.Loops(LoopType.Restart))
                        )
                        );

                    
                    texts.title2.Create(true);
                    texts.title2.SetFade(0);
                    texts.title2.SetPosition(0, -300);
                    texts.title2.Spawn(
                        texts.title2.Sequence(texts.title2.MoveBy(0.6f, 0, -200).SetEase(Ease.OutElastic, 0, 0.6f)),
                        texts.title2.Sequence(texts.title2.Fade(0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f))
                        );
                    break;

                case Item.Type.SONG:
                    element3.Create(true);
                    // The song title is written into the Text component found among element3's
                    // children.
                    var element3Text = element3.GetComponentInChildren<QuaroRio.Entities.Text>();
                    var song = controller.controllers.songs.levels[index];
                    element3Text.SetData(new string[] { song.title });
                    // Unlike the ball and skin, element3 gets no SetFade or SetScale before its
                    // tweens, so its scale and fade move from whatever values it already has to 1.
                    element3.Spawn(
                        element3.Sequence(element3.Delay(0.2f), element3.Scale(0.6f, 1, 1, 1).SetEase(Ease.OutElastic, 0, 0.6f)),
                        element3.Sequence(element3.Delay(0.2f).SetEase(Ease.OutElastic, 0, 0.6f)),
                        element3.Sequence(element3.Delay(0.2f), element3.Fade(0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f))
                        );

                    texts.title3.Create(true);
                    texts.title3.SetFade(0);
                    texts.title3.SetPosition(0, -300);
                    texts.title3.Spawn(
                        texts.title3.Sequence(texts.title3.MoveBy(0.6f, 0, -200).SetEase(Ease.OutElastic, 0, 0.6f)),
                        texts.title3.Sequence(texts.title3.Fade(0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f))
                        );
                    break;
            }

            background.Create(true);
            // The background starts fully white. After 0.05 s it takes 0.3 s to move to a dark
            // grey of 0.12 at full alpha.
            background.SetColor(1, 1, 1, 1);
            background.Sequence(
                background.Delay(0.05f), 
                background.Color(0.3f, 0.12f, 0.12f, 0.12f, 1)
                );

            // The decoration is shared by all types. After 0.3 s it fades to 0.4 and scales to 1,
            // while it keeps turning by 10 degrees on Z each second.
            decoration.Create(true);
            decoration.SetFade(0);
            decoration.SetScale(0);
            decoration.SetRotation(0);
            decoration.Spawn(
                decoration.Sequence(decoration.Delay(0.3f), decoration.Fade(0.6f, 0.4f).SetEase(Ease.OutElastic, 0, 0.6f)),
                decoration.Sequence(decoration.Delay(0.3f), decoration.Scale(0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f)),
                decoration.Sequence(decoration.RotateBy(1, 0, 0, 10), decoration.Loops(LoopType.Incremental))
                );

            buttons.close.Create(true);
            buttons.close.SetFade(0);
            buttons.close.SetScale(1);
            // The button starts at (0, 300) and moves by 200 to (0, 500). Its 1 s delay makes it
            // appear after the item and title have finished their entrances.
            buttons.close.SetPosition(0, 300);
            buttons.close.SetInteractions(true);
            buttons.close.Spawn(
                buttons.close.Sequence(buttons.close.Delay(1f), buttons.close.Fade(0.6f, 1).SetEase(Ease.OutElastic, 0, 0.6f)),
                buttons.close.Sequence(buttons.close.Delay(1f), buttons.close.MoveBy(0.6f, 0, 200).SetEase(Ease.OutElastic, 0, 0.6f))
                );
            return true;
        }
        /// <summary>
        /// Called for animating this object on Hide()
        /// </summary>
        /// <returns></returns>
        public override bool CustomHide()
        {
            //Background destruction
            background.Sequence(
                background.Delay(0.3f), 
                background.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f)
                );
            // StopTweens ends the endless decoration rotation before it fades out; without it, the
            // rotation loop would still be running when the popup is destroyed.
            decoration.StopTweens(); decoration.Sequence(decoration.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f));

            //Keys destruction
            texts.title1.StopTweens();
            texts.title1.Spawn(
                texts.title1.Sequence(texts.title1.MoveBy(0.2f, 0, 800).SetEase(Ease.InElastic, 0, 0.6f)),
                texts.title1.Sequence(texts.title1.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f))
                );

            texts.title2.StopTweens();
            texts.title2.Spawn(
                texts.title2.Sequence(texts.title2.MoveBy(0.2f, 0, 800).SetEase(Ease.InElastic, 0, 0.6f)),
                texts.title2.Sequence(texts.title2.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f))
                );

            texts.title3.StopTweens();
            texts.title3.Spawn(
                texts.title3.Sequence(texts.title3.MoveBy(0.2f, 0, 800).SetEase(Ease.InElastic, 0, 0.6f)),
                texts.title3.Sequence(texts.title3.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f))
                );

            // Elements wait 0.2 s, then fade and shrink to 0 over 0.2 s, finishing 0.4 s after
            // CustomHide starts. StopTweens first ends the looping rotations of the ball and skin.
            element1.StopTweens();
            element1.Spawn(
                element1.Sequence(element1.Delay(0.2f), element1.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f)),
                element1.Sequence(element1.Delay(0.2f), element1.Scale(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f))
                );

            element2.StopTweens();
            element2.Spawn(
                element2.Sequence(element2.Delay(0.2f), element2.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f)),
                element2.Sequence(element2.Delay(0.2f), element2.Scale(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f))
                );

            element3.StopTweens();
            element3.Spawn(
                element3.Sequence(element3.Delay(0.2f), element3.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f)),
                element3.Sequence(element3.Delay(0.2f), element3.Scale(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f))
                );

            // Interactions are turned off before the exit tweens, so the button stops responding
            // while it moves by -100 (from 500 to 400) and fades out.
            buttons.close.SetInteractions(false);
            buttons.close.StopTweens();
            buttons.close.Spawn(
                buttons.close.Sequence(buttons.close.Delay(0), buttons.close.MoveBy(0.2f, 0, -100).SetEase(Ease.InElastic, 0, 0.6f)),
                buttons.close.Sequence(buttons.close.Delay(0), buttons.close.Fade(0.2f, 0).SetEase(Ease.InElastic, 0, 0.6f))
                );

            //This object destruction
            this.Sequence(this.Delay(0.5f), this.Finish(() =>
            {
                OnHide();
                Destroy();
            }));
            return true;
        }
        /// <summary>
        /// Called by OnClose(Node node) by user interaction to close Popup
        /// </summary>
        public virtual void OnClose()
        {
            // Passes on the callback stored by Show; Hide with that callback is expected to end in
            // CustomHide.
            Hide(hideAction);
        }
    }
}
