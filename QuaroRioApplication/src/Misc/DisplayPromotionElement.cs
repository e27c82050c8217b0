/*
 * A clickable step in the promotion reward track, with rewards defined for indexes 1 to 7. On
 * creation the element compares its index with the promotion screen's current index. It becomes
 * COMPLETE if its index is lower, CURRENT if equal, and NORMAL if higher. Each state change first
 * clears tweens, texts and, for indexes 1 to 6, the second decoration, then applies the new
 * state's color, interactivity and text. Only CURRENT is clickable and pulses. Clicking it pays
 * the step's reward, then moves it to COMPLETE, which notifies the promotion screen.
 */
namespace QuaroRio.Application.Misc
{
    using System;
    using DG.Tweening;
    using QuaroRio.Entities;
    using UnityEngine;
    using Application.Entities;

    public class DisplayPromotionElement : QuaroRio.Entities.Button
    {
        /// <summary>
        /// NONE is the field's default before any change, so the first ChangeState records NONE as
        /// the previous state.
        /// </summary>
        public enum State
        {
            NONE,
            NORMAL,
            COMPLETE,
            CURRENT
        }
        #region Custom Variables

        [Header("Entity references")]
        public Controller controller;
        
        [Header("DisplayPromotionElement references")]
        public QuaroRio.Entities.Text text1;
        public QuaroRio.Entities.Text text2;

        public Node decoration1;
        public Node decoration2;

        [Header("DisplayPromotionElement settings")]
        public int index;

        /// <summary>
        /// previousState lets OnComplete tell a step that was just claimed (previous CURRENT) from
        /// one that was created already complete.
        /// </summary>
        protected State previousState;
        protected State state;
        
        #endregion

        #region Custom Events

        protected override void OnCreate()
        {
            base.OnCreate();

            // The scale starts at 1, which is also the rest size the CURRENT pulse returns to.
            Node_Scale.SetScale(this, 1);

            // The three checks are exclusive, so exactly one state is applied. With the screen at
            // index 3, elements 1 and 2 become COMPLETE, 3 becomes CURRENT, and 4 to 7 become
            // NORMAL.
            if (this.index == controller.screens.promotion.GetIndex())
            {
                ChangeState(State.CURRENT);
            }

            if (this.index < controller.screens.promotion.GetIndex())
            {
                ChangeState(State.COMPLETE);
            }

            if (this.index > controller.screens.promotion.GetIndex())
            {
                ChangeState(State.NORMAL);
            }
        }

        #endregion

        #region Custom Events

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();

            // Reward amount by index: 50, 100, 250, 500, 800, 1500 and 5000 for indexes 1 to 7.
            // Any other index leaves it at 0.
            var add = 0;
            switch (index)
            {
                case 1:
                    add = 50;
                    break;
                case 2:
                    add = 100;
                    break;
                case 3:
                    add = 250;
                    break;
                case 4:
                    add = 500;
                    break;
                case 5:
                    add = 800;
                    break;
                case 6:
                    add = 1500;
                    break;
                case 7:
                    add = 5000;
                    break;
            }
            // Clicks in any state other than CURRENT do nothing beyond the base handling. NORMAL
            // and COMPLETE also turn interactions off.
            switch (state)
            {
                case State.CURRENT:
                    switch (index)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            controller.popups.currency.promotion.Show(add);
                            break;
                        // The final step closes the promotion screen first. It offers a random
                        // skin unlock when both store counts are above zero, and otherwise falls
                        // back to the 5000 currency reward.
                        case 7:
                            controller.screens.promotion.OnClose();

                            
                            if (controller.controllers.store.GetCurrencyItemsCount(Item.Type.NONE) > 0 && controller.controllers.store.GetItemsCount(Item.Type.SKIN) > 0)
                            {
                                if (controller.controllers.store.GetItemsCount(Item.Type.SKIN) > 0)
                                {
                                    controller.popups.unlock.random.Show
                                    (
                                        Item.Type.SKIN,
                                        () =>
                                        {
                                        },
                                        true
                                    );
                                }
                            }
                            else
                            {
                                controller.popups.currency.promotion.Show(add);
                            }
                            
                            break;
                    }

                    // Moving to COMPLETE after the payout means OnComplete sees CURRENT as the
                    // previous state and notifies the promotion screen.
                    ChangeState(State.COMPLETE);
                    break;
            }
        }
        
        /// <summary>
        /// NORMAL steps are not clickable. Indexes 1 to 6 share one color and index 7 uses its own,
        /// and text1 is shown.
        /// </summary>
        protected virtual void OnNormal()
        {
            SetInteractions(false);

            switch (index)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    Node_Color.SetColor(this, 1 / 255f * 58, 1 / 255f * 141, 1 / 255f * 180);
                    break;
                case 7:
                    Node_Color.SetColor(this, 1 / 255f * 184, 1 / 255f * 32, 1);
                    break;
            }

            text1.Create();
        }

        /// <summary>
        /// Makes the step clickable and starts two looping sequences. The scale pulses twice to
        /// 1.02 between 0.6 second pauses. The color flashes to white twice, returning to the
        /// step's base color each time, then pauses for one second. Index 7 uses its own base
        /// color. This state shows text2 instead of text1.
        /// </summary>
        protected virtual void OnCurrent()
        {
            SetInteractions(true);

            switch (index)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    Node_Color.SetColor(this, 1 / 255f * 58, 1 / 255f * 141, 1 / 255f * 180);

                    Spawn
                    (
                        Sequence
                        (
                            Tweener_Delay.Delay(this, 0.6f),
                            Tweener_Scale.Scale(this, 0.1f, 1.02f).SetEase(Ease.InOutSine),
                            Tweener_Scale.Scale(this, 0.1f, 1f).SetEase(Ease.InOutSine),

                            Tweener_Scale.Scale(this, 0.1f, 1.02f).SetEase(Ease.InOutSine),
                            Tweener_Scale.Scale(this, 0.1f, 1f).SetEase(Ease.InOutSine),
                            Tweener_Delay.Delay(this, 0.6f),
                            Tweener_Misc.Loops(this)
                        ),

                        Sequence
                        (
                            Tweener_Color.Color(this, 0.2f, 1, 1, 1, 1f).SetEase(Ease.InOutSine),
                            Tweener_Color.Color(this, 0.1f, 1 / 255f * 58, 1 / 255f * 141, 1 / 255f * 180, 1f).SetEase(Ease.InOutSine),

                            Tweener_Color.Color(this, 0.2f, 1, 1, 1, 1f).SetEase(Ease.InOutSine),
                            Tweener_Color.Color(this, 0.1f, 1 / 255f * 58, 1 / 255f * 141, 1 / 255f * 180, 1f).SetEase(Ease.InOutSine),
                            
                            Tweener_Delay.Delay(this, 1f),
                            Tweener_Misc.Loops(this)
                        )
                    );
                    break;
                case 7:
                    Node_Color.SetColor(this, 1 / 255f * 184, 1 / 255f * 32, 1);
                    
                    Spawn
                    (
                        Sequence
                        (
                            Tweener_Delay.Delay(this, 0.6f),
                            Tweener_Scale.Scale(this, 0.1f, 1.02f).SetEase(Ease.InOutSine),
                            Tweener_Scale.Scale(this, 0.1f, 1f).SetEase(Ease.InOutSine),

                            Tweener_Scale.Scale(this, 0.1f, 1.02f).SetEase(Ease.InOutSine),
                            Tweener_Scale.Scale(this, 0.1f, 1f).SetEase(Ease.InOutSine),
                            Tweener_Delay.Delay(this, 0.6f),
                            Tweener_Misc.Loops(this)
                        ),

                        Sequence
                        (
                           
                            Tweener_Color.Color(this, 0.2f, 1, 1, 1, 1f).SetEase(Ease.InOutSine),
                            Tweener_Color.Color(this, 0.1f, 1 / 255f * 184, 1 / 255f * 32, 1f, 1f).SetEase(Ease.InOutSine),

                            Tweener_Color.Color(this, 0.2f, 1, 1, 1, 1f).SetEase(Ease.InOutSine),
                            Tweener_Color.Color(this, 0.1f, 1 / 255f * 184, 1 / 255f * 32, 1f, 1f).SetEase(Ease.InOutSine),
                            Tweener_Delay.Delay(this, 1f),
                            Tweener_Misc.Loops(this)
                        )
                    );
                    break;
            }

            text2.Create();
        }

        /// <summary>
        /// Indexes 1 to 6 switch to the completed color, while index 7 sets no color here. Only a
        /// change out of CURRENT calls the screen's OnComplete, so elements created as COMPLETE do
        /// not trigger it.
        /// </summary>
        protected virtual void OnComplete()
        {
            SetInteractions(false);

            switch (index)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    Node_Color.SetColor(this, 0f / 255f * 255, 1f / 255f * 145, 1f / 255f * 95, 1f);
                    break;
            }

            switch (previousState)
            {
                case State.CURRENT:
                    controller.screens.promotion.OnComplete();
                    break;
            }

            text1.Create();
            // decoration2 only appears in the complete state. OnStateChanged removes it again for
            // indexes 1 to 6, but not for index 7.
            decoration2.Create();
        }

        /// <summary>
        /// Clears what the previous state put up, namely running tweens and both texts, so each
        /// state handler starts from a bare element.
        /// </summary>
        protected virtual void OnStateChanged()
        {
            StopTweens();

            text1.Destroy();
            text2.Destroy();

            switch (index)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    decoration2.Destroy();
                    break;
            }
        }

        /// <summary>
        /// Cleanup runs before the fields change. previousState then keeps the old value so the
        /// handler can see where it came from. Setting NONE runs no handler.
        /// </summary>
        protected virtual void ChangeState(State state)
        {
            OnStateChanged();

            previousState = this.state;
            this.state = state;

            switch (this.state)
            {
                case State.NORMAL:
                    OnNormal();
                    break;
                case State.COMPLETE:
                    OnComplete();
                    break;
                case State.CURRENT:
                    OnCurrent();
                    break;
            }
        }
        #endregion
    }
}
