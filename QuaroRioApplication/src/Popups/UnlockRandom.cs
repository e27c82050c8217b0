/*
 * Shows a popup revealing a randomly chosen store item, which is a ball, a platform skin or a
 * song. Show picks the item's index, updates its state, optionally charges its price and plays a
 * sound. CustomShow reads the stored type and index to animate only the matching element and
 * title, along with the shared background, decoration and close button. CustomHide animates
 * everything out and, after a half-second sequence, destroys the popup and runs OnHide. OnHide
 * destroys the close button. OnClose hides the popup with the callback given to Show.
 */
using DG.Tweening;
using QuaroRio.Application.Misc;
using QuaroRio.Entities;
using QuaroRio.Audio;
using System;
using UnityEngine;

namespace QuaroRio.Application.Popups
{
    /// <summary>
    /// Each serializable struct below groups inspector references so they show up as one foldout
    /// per kind.
    /// </summary>
    public class UnlockRandom : Popup
    {
        [Serializable]
        public struct Buttons
        {
            public Button close;
        }

        [Serializable]
        public struct Texts
        {
            public Text title1;
            public Text title2;
            public Text title3;
        }

        [Serializable]
        public struct Audio
        {
            public AudioSource action;
        }

        [Header("UnlockRandom references")]
        public Buttons buttons;

        public Texts texts;

        [Header("UnlockRandom references")]
        public Node background;
        public Node decoration;

        public Node element1;
        public Node element2;
        public Node element3;

        [Header("UnlockIndex audio references")]
        public Audio audio;

        /// <summary>
        /// Set by Show and read by CustomShow to choose which branch of the reveal to build, so
        /// Show has to run before the popup is displayed.
        /// </summary>
        protected Item.Type type;
        /// <summary>
        /// Store index of the picked item, used as a store lookup key, in texture paths and as an
        /// index into the song levels.
        /// </summary>
        protected int index;

        public override void OnShow()
        {
            base.OnShow();
        } // End of OnShow

        public override void OnHide()
        {
            base.OnHide();
            // The close button is destroyed separately from the popup here, after the hide
            // sequence has finished.
            buttons.close.Destroy();
        } // End of OnHide

        /// <summary>
        /// Type and index are stored before base.Show so the display step can read them. The price
        /// is deducted only when currency is true.
        /// </summary>
        public virtual void Show(Item.Type type, System.Action action, bool currency = true)
        {
            hideAction = action;

            // The false argument is passed straight through to the store; the returned index is
            // used unchanged for every later lookup.
            index = controller.controllers.store.GetRandomIndex(type, false);
            this.type = type;

            // Songs are set to NORMAL, while balls and skins are set to SELECTED, both with the
            // same false flag.
            if (type != Item.Type.SONG)
            {
                controller.controllers.store
                    .GetItemByIndex(type, index)
                    .ChangeState(controller, Item.State.SELECTED, false);
            }
            else
            {
                controller.controllers.store
                    .GetItemByIndex(type, index)
                    .ChangeState(controller, Item.State.NORMAL, false);
            }

            if (currency)
            {
                // The price is negated before it goes to the counter, so a price of 50 passes -50.
                // It is saved right away, and this happens whether or not the state change above
                // did anything.
                controller.counter.OnCurrency(-controller.controllers.store.GetItemByIndex(type, index).price);
                controller.counter.Save();
            }

            base.Show();
            Sound.Play(audio.action);
        } // End of Show

        public override bool CustomShow()
        {
            // The popup root is created and OnShow runs before any child is animated.
            base.Create(true);
            OnShow();

            switch (type)
            {
                // Balls.
                case Item.Type.BALL:
                    element1.Create(true);

                    // The texture path is the folder plus the raw index, so index 3 loads
                    // "Balls/3".
                    element1.SetTexture("Balls/" + index);
                    element1.SetFade(0);
                    element1.SetScale(0);

                    // Spawn runs the three sequences together. Scale and fade start after 0.2 s,
                    // while the Y rotation by -90 loops incrementally and keeps turning the ball.
                    element1.Spawn(
                        element1.Sequence(element1.Delay(.200f), element1.Scale(.6f, 300f).SetEase(Ease.OutElastic, 0f, .6f)),
                        element1.Sequence(element1.Delay(.200f), element1.Fade(.6f, 1.000f).SetEase(Ease.OutElastic, 0f, .6f)),
                        element1.Sequence(element1.RotateBy(3.000f, 0, -90, 0), element1.Loops(LoopType.Incremental))
                    );

                    texts.title1.Create(true);

                    texts.title1.SetFade(0);
                    // The title starts hidden at y -300 and is moved by -200 while it fades in.
                    texts.title1.SetPosition(0, -300);

                    texts.title1.Spawn(
                        texts.title1.Sequence(texts.title1.MoveBy(.600f, 0, -200).SetEase(Ease.OutElastic, 0f, .6f)),
                        texts.title1.Sequence(texts.title1.Fade(.600f, 1.000f).SetEase(Ease.OutElastic, 0f, .6f))
                    );
                break;

                // Platforms.
                case Item.Type.SKIN:
                    // The skin pool slot comes from the store index minus 2002, passed through
                    // Math.Range with 0 and the last skinPool index as the other two arguments.
                    int skinPoolIndex = Math.Range(0, index - 2002, controller.elements.skinPool.Length - 1);
                    // The plate counter wraps around the skin's plate count. For example, counter
                    // 7 with 3 plates gives plate 1, so the texture becomes "Platform/<index>/1".
                    int plateIndex = controller.counter.values.plateIndex % controller.elements.skinPool[skinPoolIndex].plates;
                    string newSkin = "Platform/" + index + "/" + plateIndex;

                    element2.Create(true);

                    // The mesh comes from the skin scheme at the same pool slot, so it matches the
                    // texture chosen above.
                    element2.GetComponent<MeshFilter>().mesh = controller.environment.GetSkinScheme(skinPoolIndex).meshFilter.sharedMesh;
                    element2.SetTexture(newSkin);
                    element2.SetScale(0);
                    element2.SetRotation(-45, -60, 0);

                    // After a 0.2 s delay the platform scales to 20 on each axis, while a
                    // restarting loop swings its Y rotation between 60 and -60.
                    element2.Spawn(
                        element2.Sequence(element2.Delay(.200f), element2.Scale(.600f, 20.000f, 20.000f, 20.000f).SetEase(Ease.OutElastic, 0f, .6f)),
                        element2.Sequence(
                            element2.Sequence(element2.Rotate(3.00f, -45f, 60f, 0f), element2.Rotate(3.00f, -45.000f, -60.000f, 0.000f),
                            element2.Loops(LoopType.Restart)))
                    );

                    texts.title2.Create(true);

                    texts.title2.SetFade(0);
                    texts.title2.SetPosition(0, -300);

                    texts.title2.Spawn(
                        texts.title2.Sequence(texts.title2.MoveBy(.600f, 0, -200).SetEase(Ease.OutElastic, 0f, .6f)),
                        texts.title2.Sequence(texts.title2.Fade(.600f, 1.000f).SetEase(Ease.OutElastic, 0f, .6f))
                    );
                break;

                // Songs.
                case Item.Type.SONG:
                    element3.Create(true);

                    // The song's title from the level data is written into the first Text found
                    // under element3.
                    Text txt = element3.GetComponentInChildren<Text>();
                    SongData data = controller.controllers.songs.levels[index];

                    txt.SetData(new string[] { data.title });

                    element3.Spawn(
                        element3.Sequence(element3.Delay(.200f).SetEase(Ease.OutElastic, 0f, .6f)),
                        element3.Sequence(element3.Delay(.200f), element3.Fade(.6f, 1.000f).SetEase(Ease.OutElastic, 0f, .6f))
                    );

                    texts.title3.Create(true);

                    texts.title3.SetFade(0);
                    texts.title3.SetPosition(0, -300);

                    texts.title3.Spawn(
                        texts.title3.Sequence(texts.title3.MoveBy(.600f, 0, -200).SetEase(Ease.OutElastic, 0f, .6f)),
                        texts.title3.Sequence(texts.title3.Fade(.600f, 1.000f).SetEase(Ease.OutElastic, 0f, .6f))
                    );
                break;
            } // End of switch

            background.Create(true);

            background.SetColor(1, 1, 1, 1);

            // The background starts opaque white and tweens to a dark grey after 0.05 s.
            background.Sequence(background.Delay(.05f), background.Color(.30f, .12f, .12f, .12f, 1f));

            decoration.Create(true);

            decoration.SetFade(0);
            decoration.SetScale(0);
            decoration.SetRotation(0);

            // The decoration fades only to 0.4 alpha and keeps rotating about Z in increments.
            decoration.Spawn(
                decoration.Sequence(decoration.Delay(.30f), decoration.Fade(.6f, .4f).SetEase(Ease.OutElastic, 0f, .6f)),
                decoration.Sequence(decoration.Delay(.30f), decoration.Scale(.6f, 1f).SetEase(Ease.OutElastic, 0f, .6f)),
                decoration.Sequence(decoration.RotateBy(1f, 0, 0, 10f), decoration.Loops(LoopType.Incremental))
            );

            buttons.close.Create(true);

            buttons.close.SetFade(0);
            buttons.close.SetScale(1);
            buttons.close.SetPosition(0, 300);
            // The close button is made interactive at once, but it only fades in and moves up by
            // 200 after a 1 s delay.
            buttons.close.SetInteractions(true);

            buttons.close.Spawn(
                buttons.close.Sequence(buttons.close.Delay(1.00f), buttons.close.Fade(.6f, 1.00f).SetEase(Ease.OutElastic, 0f, .6f)),
                buttons.close.Sequence(buttons.close.Delay(1.00f), buttons.close.MoveBy(.6f, 0, 200f).SetEase(Ease.OutElastic, 0f, .6f))
            );

            return true;
        } // End of CustomShow

        /// <summary>
        /// Each animated child first stops its running tweens so the exit tweens do not fight the
        /// looping or entrance ones.
        /// </summary>
        public override bool CustomHide()
        {
            background.Sequence(background.Delay(.30f), background.Fade(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f));

            decoration.StopTweens(false);
            decoration.Sequence(decoration.Fade(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f));

            texts.title1.StopTweens(false);
            texts.title1.Spawn(
                texts.title1.Sequence(texts.title1.MoveBy(.2f, 0, 800).SetEase(Ease.InElastic, 0f, .6f)),
                texts.title1.Sequence(texts.title1.Fade(.2f, 0).SetEase(Ease.InElastic, 0f, .6f))
            );

            texts.title2.StopTweens(false);
            texts.title2.Spawn(
                texts.title2.Sequence(texts.title2.MoveBy(.2f, 0, 800).SetEase(Ease.InElastic, 0f, .6f)),
                texts.title2.Sequence(texts.title2.Fade(.2f, 0).SetEase(Ease.InElastic, 0f, .6f))
            );

            element1.StopTweens(false);
            element1.Spawn(
                element1.Sequence(element1.Delay(.200f), element1.Fade(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f)),
                element1.Sequence(element1.Delay(.200f), element1.Scale(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f))
            );

            element2.StopTweens(false);
            element2.Spawn(
                element2.Sequence(element2.Delay(.200f), element2.Fade(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f)),
                element2.Sequence(element2.Delay(.200f), element2.Scale(.2f, 0f).SetEase(Ease.InElastic, 0f, .6f))
            );

            texts.title3.StopTweens(false);
            texts.title3.Spawn(
                texts.title3.Sequence(texts.title3.MoveBy(.2f, 0, 800).SetEase(Ease.InElastic, 0f, .6f)),
                texts.title3.Sequence(texts.title3.Fade(.2f, 0).SetEase(Ease.InElastic, 0f, .6f))
            );

            // Interactions are turned off before the exit tweens so the button cannot be pressed
            // again while it fades out.
            buttons.close.SetInteractions(false);

            buttons.close.StopTweens(false);
            buttons.close.Spawn(
                buttons.close.Sequence(buttons.close.Delay(0.00f), buttons.close.MoveBy(.2f, 0, -100f).SetEase(Ease.InElastic, 0f, .6f)),
                buttons.close.Sequence(buttons.close.Delay(0.00f), buttons.close.Fade(.2f, 0).SetEase(Ease.InElastic, 0f, .6f))
            );

            // The 0.5 s delay covers the longest exit, which is the background's 0.3 s delay plus
            // its 0.2 s fade. Only then are Destroy and OnHide run, in that order.
            Sequence(Delay(.5f), Finish(() =>
            {
                Destroy();
                OnHide();
            }));

            return true;
        } // End of CustomHide

        public virtual void OnClose()
        {
            // Passes on the callback that Show stored in hideAction.
            Hide(hideAction);
        } // End of OnClose
    } // End of UnlockRandom
} // End of QuaroRio.Application.Popups
