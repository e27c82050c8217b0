/*
 * A clickable card that previews the next plate of the current skin as a rocking 3D mesh and opens
 * the skin unlock popup. OnCreate builds a template item. OnUpdateData passes that item to the
 * stage display, then sets its index from the environment's current skin. It loads that skin's
 * mesh and a texture path for the next plate, and restarts the rocking loop. The plate index is
 * the counter's plate index plus one, wrapped by the skin's plate count. On click, the same
 * calculation decides whether the popup shows the plate as unlocked or as the next skin.
 */
namespace QuaroRio.Application.Misc
{
    using System;
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using UnityEngine.UI;
    using Application.Entities;
    using Popups;


    public class DisplaySkinElement : QuaroRio.Entities.Button
    {
        #region Custom Variables

        [Header("Entity references")]
        public Controller controller;

        [Header("DisplayStoreElement references")]
        public States states;

        public Elements elements;

        private Item item;
        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();
            // This is a template item. OnUpdateData hands it to the stage display and then
            // overwrites its index with the environment's skin index.
            item = new Item
            {
                index = 2001,
                type = Item.Type.SKIN,
                state = Item.State.NORMAL,
                action = Item.Action.RANDOM,
                category = Item.Category.STAGE,
                stage = 3
            };
        }
        
        public virtual void Show()
        {
            Node_Position.SetPosition(this,-130, -280);
            
            Sequence
            (
                Tweener_Scale.Scale(this, 0.2f, 0.9f)
            );
        }

        public virtual void Hide()
        {
            Sequence
            (
                Tweener_Scale.Scale(this, 0.2f, 0)
            );
        }

        #endregion

        #region Custom Events

        protected override void OnDestroy()
        {
            base.OnDestroy();

            elements.plate.Destroy();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();

            // item.index minus 2002 is used as the skinPool position, so a skin index of 2002 maps
            // to entry 0.
            var skinIndex = item.index - 2002;
            // Wraps to the first plate after the last: with 4 plates and a stored plate index of
            // 3, (3 + 1) % 4 gives 0.
            var plateIndex = (controller.counter.values.plateIndex + 1) % controller.elements.skinPool[skinIndex].plates;

            controller.popups.unlock.skin.Show
            (
                () =>
                {
                    // The popup's close callback resumes the controller.
                    controller.Resume();
                },
                controller.counter.IsPlateUnlock(plateIndex) ? UnlockSkin.UnlockType.UNLOCKED : UnlockSkin.UnlockType.NEXTSKIN
            );
        }

        public virtual void OnUpdateData(bool animation = true)
        {
            // The stage display gets the item before its index is replaced below.
            states.stage.UpdateItem(item);

            item.index = controller.environment.index.skin;

            var skinIndex = item.index - 2002;
            var plateIndex = (controller.counter.values.plateIndex + 1) % controller.elements.skinPool[skinIndex].plates;

            // The texture path is built from the skin index and plate index, so skin 2003 with
            // plate 1 gives Platform/2003/1.
            var path = "Platform" + "/" + item.index + "/" + plateIndex;

            elements.plate.Create();
            elements.plate.GetComponent<MeshFilter>().mesh = controller.environment.GetSkinScheme(skinIndex).meshFilter.sharedMesh;
            
            Node_Misc.SetTexture(elements.plate, path);
            
            // Stopping tweens before resetting the rotation keeps repeated calls from stacking
            // rocking loops.
            elements.plate.StopTweens();
            
            // The plate starts at y rotation -60 and rocks to +60 and back, taking three seconds
            // each way, forever.
            Node_Rotation.SetRotation(elements.plate, -45, -60, 0);
            elements.plate.Sequence
            (
                Tweener_Rotate.Rotate(elements.plate, 3, -45, 60, 0),
                Tweener_Rotate.Rotate(elements.plate, 3, -45, -60, 0),
                Tweener_Misc.Loops(elements.plate)
            );
            
            if (animation)
            {
                // The optional shake uses offsets 10, -20, 20 and -10, which sum to zero, so the
                // card ends where it started.
                Sequence
                    (
                        Tweener_Move.MoveBy(this,0.1f, 10,0).SetEase(Ease.InSine),
                        Tweener_Move.MoveBy(this,0.1f, -20,0).SetEase(Ease.InSine),
                        Tweener_Move.MoveBy(this,0.1f, 20,0).SetEase(Ease.InSine),
                        Tweener_Move.MoveBy(this,0.1f, -10,0).SetEase(Ease.InSine)
                    );
            }
        }
        #endregion

        #region Custom Classes
        
        [Serializable]
        public struct Elements
        {
            public Node plate;
        }
        
        [Serializable]
        public struct States
        {
            public DisplaySkinElementState stage;
        }
        #endregion
    }
}
