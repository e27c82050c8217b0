/*
 * Runs the store screen, which has three tabs, each backed by a looping list view. OnContent turns
 * the controller's store data into rows per tab, with separator rows between categories, and
 * OnGetItemByIndex builds each requested row for the tab in tabIndex. CustomShow reopens the tab
 * saved by OnHide and animates the screen in. OnClose compares the song index with the one
 * captured at creation to decide whether a download must precede the game state.
 */
using System;
using UnityEngine;
using DG.Tweening;
using QuaroRio.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Platform;

namespace QuaroRio.Application.Screens
{
    public class Store : Screen 
    {
        [Header("Store references")]
        public Buttons buttons;
        public Texts texts;
        [Header("Store references")]
        public Node decoration1;
        public Node decoration2;
        public Node background;
        public Node foreground;
        public Tab[] tabs;
        /// <summary>
        /// Selected tab: 0, 1 and 2 match ball, skin and song in GetSelectIndex, and
        /// OnGetItemByIndex and OnUpdateData read rows for this index.
        /// </summary>
        public int tabIndex;

        private int songIndexOld;
        private const int mItemCountPerRow = 4;
        /// <summary>
        /// Array elements stay null until OnContent fills them, so GetSelectIndex, GetSelectItem
        /// and OnGetItemByIndex depend on OnContent having run.
        /// </summary>
        private DataItem[] dataItem = new DataItem[3];

        #region initialize
        protected override void OnCreate()
        {
            base.OnCreate();
            songIndexOld = controller.environment.index.song;
            OnUpdateData();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnShow()
        {
            base.OnShow();
            Storage.SetBool("update.store.1.1", true);
        }

        public override void OnHide()
        {
            base.OnHide();
            // Saving here lets the next CustomShow reopen on the same tab.
            Storage.SetInt("tab.index", tabIndex);
        }

        public override bool CustomShow()
        {
            Create();
            // With no tab stored yet the store opens on songs (2).
            tabIndex = Storage.GetInt("tab.index");
            if (!Storage.HasKey("tab.index"))
            {
                tabIndex = 2;
            }
            OnSelectTab(tabIndex);
            // background
            background.Create();
            background.SetFade(0F);
            background.Sequence
            (
                Fade(background, 0.2F, 1F),
                Finish(background, () =>
                {
                    // OnShow, and so the store flag it sets, waits for the background fade to
                    // finish.
                    OnShow();
                })
            );
            // decoration 1
            decoration1.Create();
            decoration1.SetPosition(0F, 500F);
            decoration1.Sequence
            (
                Move(decoration1, 0.6F, 0F, 350F, 0F).SetEase(Ease.OutElastic, 0F, 0.6F)
            );
            // decoration 2
            decoration2.Create();
            decoration2.SetPosition(0F, -230F);
            decoration2.Sequence
            (
                Move(decoration2, 0.6F, 0F, 0F, 0F).SetEase(Ease.OutElastic, 0F, 0.6F)
            );
            // title
            texts.title.Create();
            texts.title.SetPosition(0F, 90F);
            texts.title.Sequence
            (
                MoveBy(texts.title, 0.6F, 0F, -245F).SetEase(Ease.OutElastic, 0F, 0.6F)
            );
            // button close
            buttons.close.Create();
            buttons.close.SetPosition(110F, 90F);
            buttons.close.Sequence
            (
                MoveBy(buttons.close, 0.6F, 0F, -245F).SetEase(Ease.OutElastic, 0F, 0.6F),
                Finish(buttons.close, () =>
                {
                    buttons.close.SetInteractions(true);
                })
            );
            return true;
        }

        public override bool CustomHide()
        {
            background.Sequence
            (
                Fade(background, 0.1F, 0F),
                Finish(background, () => 
                {
                    Destroy();
                    OnHide();
                })
            );
            return true;
        }
        #endregion

        // callback screen
        public virtual void OnUpdateData(bool action = false)
        {
            // Only rows the selected list view currently shows are refreshed. A shown item may
            // carry a row component, a separator component or both, and each one found is updated.
            int len = tabs[tabIndex].listview.ShownItemCount;
            for (int i = 0; i < len; ++i)
            {
                LoopListViewItem2 item = tabs[tabIndex].listview.GetShownItemByIndex(i);
                if (item)
                {
                    DisplayStoreRow row = item.GetComponent<DisplayStoreRow>();
                    if (row)
                    {
                        row.OnUpdateData();
                    }
                    DisplayStoreSeparator separator = item.GetComponent<DisplayStoreSeparator>();
                    if (separator)
                    {
                        separator.OnUpdateData();
                    }
                }
            }
        }

        public int GetSelectIndex (int tabId)
        {
            // Returns the first row holding an item whose index equals the equipped one, or 0 if
            // none matches; separator rows hold no items and never match. Example: on the song
            // tab, the equipped song in the third row gives 2.
            int[] indexArray = new int[3] { controller.environment.index.ball, controller.environment.index.skin, controller.environment.index.song };
            for (int i = 0; i < dataItem[tabId].items.Count; i++)
            {
                RowItem rowItem = dataItem[tabId].items[i];
                foreach (Item item in rowItem.items)
                {
                    if (item.index == indexArray[tabId])
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        public Item GetSelectItem(int tabId)
        {
            // Same search as GetSelectIndex, but it returns the item itself, or null.
            int[] indexArray = new int[3] { controller.environment.index.ball, controller.environment.index.skin, controller.environment.index.song };
            for (int i = 0; i < dataItem[tabId].items.Count; i++)
            {
                RowItem rowItem = dataItem[tabId].items[i];
                foreach (Item item in rowItem.items)
                {
                    if (item.index == indexArray[tabId])
                    {
                        return item;
                    }
                }
            }
            return null;
        }


        #region content store

        public virtual void OnContent()
        {
            for (int j = 0; j < 3; j++)
            {
                dataItem[j] = new DataItem();
                Item[][] types = controller.controllers.store.GetTypes()[j];
                // Categories are numbered from 1, and each one after the first gets a separator
                // row with its number, even when its item array is null.
                int catagory = 1;
                foreach (Item[] row in types)
                {
                    RowItem rowItem = null;
                    if (catagory > 1)
                    {
                        rowItem = new RowItem();
                        rowItem.type = RowItemType.SEPARATOR;
                        rowItem.catagory = (Item.Category)catagory;
                        dataItem[j].items.Add(rowItem);
                    }
                    int i = 0;
                    if (row != null)
                    {
                        foreach (Item item in row)
                        {
                            // Ball and skin items are packed four to a row, and a new row starts
                            // when i is a multiple of 4. Example: 10 items make rows of 4, 4 and
                            // 2. i resets per category, so categories never share a row. Songs get
                            // one row each.
                            if (j != 2)
                            {
                                if (i % mItemCountPerRow == 0)
                                {
                                    rowItem = new RowItem();
                                    dataItem[j].items.Add(rowItem);
                                }
                                rowItem.items.Add(item);
                                i++;
                            }
                            else
                            {
                                rowItem = new RowItem();
                                rowItem.items.Add(item);
                                dataItem[j].items.Add(rowItem);
                            }
                        }
                    }
                    catagory++;
                }
                // OnGetItemByIndex, given to every list view, reads dataItem[tabIndex], so this
                // points it at tab j. After the loop tabIndex stays 2 until OnSelectTab sets it.
                tabIndex = j;
                tabs[j].listview.InitListView(dataItem[j].items.Count, OnGetItemByIndex);
            }
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0 || index >= dataItem[tabIndex].items.Count)
            {
                return null;
            }
            RowItem rowItem = dataItem[tabIndex].items[index];
            LoopListViewItem2 item = null;
            if (rowItem.type == RowItemType.ITEM)
            {
                // Display slots row.mItem[0] onward are filled one per item, so a row needs at
                // least four slots.
                item = listView.NewListViewItem("reference.store.row");
                DisplayStoreRow row = item.GetComponent<DisplayStoreRow>();
                row.Create();
                row.Clear();
                for (int i = 0; i < rowItem.items.Count; i++)
                {
                    DisplayStoreElement element = row.mItem[i];
                    element.Create();
                    element.SetItem(rowItem.items[i]);
                }
            }
            else
            {
                item = listView.NewListViewItem("reference.store.separator");
                DisplayStoreSeparator separator = item.GetComponent<DisplayStoreSeparator>();
                separator.Create();
                separator.SetCategory(rowItem.catagory);
                // The separator type is the tab plus one, so tab 0 gives Item.Type 1.
                separator.SetType((Item.Type)(tabIndex + 1));
            }
            return item;
        }
        #endregion

        void SetButtonColor(Node node, bool select)
        {
            if (select)
            {
                // Channels are written on a 0–255 scale and divided by 255. Unselected tabs get
                // equal channels of 124.
                node.SetColor(227D / 255D, 81D / 255D, 145D / 255D, 1D);
            }
            else
            {
                node.SetColor(124D / 255D, 124D / 255D, 124D / 255D, 1D);
            }
        }

        // callback control
        public void OnSelectTab(int index) 
        {
            // Set first because OnUpdateData and OnGetItemByIndex read tabIndex.
            tabIndex = index;
            for (int i = 0; i < tabs.Length; ++i)
            {
                if (i != tabIndex)
                {
                    tabs[i].button.SetInteractions(true);
                    SetButtonColor(tabs[i].button, false);
                    tabs[i].section.Destroy();
                }
                else
                {
                    // Only the selected tab's section is created and its button disabled, while
                    // the other sections are destroyed.
                    tabs[i].button.SetInteractions(false);
                    SetButtonColor(tabs[i].button, true);
                    tabs[i].section.Create();
                }
            }
            // Snaps to the row holding the equipped item, then refreshes the shown rows.
            tabs[tabIndex].listview.SetSnapTargetItemIndex(GetSelectIndex(tabIndex));
            OnUpdateData(true);
        }

        // callback button close
        public virtual void OnClose() 
        {
            Hide(() =>
            {
                controller.character.Destroy();
                controller.counter.nextLevel = false;
                // A song changed since OnCreate is downloaded first, and its callback sets
                // controller.state to NONE directly before ChangeState(GAME). Otherwise the game
                // state starts at once.
                if (songIndexOld != controller.environment.index.song)
                {
                    controller.controllers.songs.DownloadSong(() =>
                    {
                        controller.state = Controller.State.NONE;
                        controller.ChangeState(Controller.State.GAME);
                    });
                }
                else
                {
                    controller.ChangeState(Controller.State.GAME);
                }
            });
        }

        // callback button video
        public virtual void OnVideo()
        {
            // If its flag is true, the first callback shows the currency promotion popup with 50.
            // The second shows the process popup while its flag is true and hides it otherwise.
            Ad.Show
            (
                 Ad.Type.INCENTIVIZED,
                 (Boolean state) =>
                 {
                     if (state)
                     {
                         controller.popups.currency.promotion.Show(50);
                     }
                 },
                (Boolean state) =>
                {
                    if (state)
                    {
                        controller.popups.process.Show();
                    }
                    else
                    {
                        controller.popups.process.Hide();
                    }
                }
            );
        }

        [Serializable]
        public struct Buttons
        {
            public Button close;
        };
        [Serializable]
        public struct Tab
        {
            public Button button;
            public Node section;
            public LoopListView2 listview;
        };
        [Serializable]
        public struct Texts
        {
            public Text title;
        }
    }
}
