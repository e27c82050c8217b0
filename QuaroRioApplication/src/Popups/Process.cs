/*
 * Full-screen busy popup with a fading background, a spinning decoration and a status text, shown
 * while a platform operation runs. The two Show overloads take a Type and route it to loading,
 * asset download, ads, leaderboards, sharing, purchase or purchase restore, and report through the
 * caller's callback. Some cases answer at once without ever showing the popup. Hide(double,
 * Action) waits a set number of seconds before hiding and serves as a time limit. The square ad is
 * hidden when the popup shows and displayed again by CustomHide.
 */
namespace QuaroRio.Application.Popups
{
    using DG.Tweening;
    using QuaroRio.Application.Misc;
    using QuaroRio.Entities;
    using QuaroRio.Platform;
    using System;
    using UnityEngine;
    using static Node_Color;
    using static Node_Rotation;
    using static Node_Scale;

    public class Process : Popup
    {
        [System.Serializable]
        public struct Texts
        {
            public QuaroRio.Entities.Text process;
        }

        /// <summary>
        /// The first Show overload handles LOADING and DOWNLOAD, and the second handles PROMOTION,
        /// SERVICES, SHARE, PURCHASE and PURCHASE_RESTORE. Any other value, including NONE, matches
        /// no case, so nothing is shown and no callback runs.
        /// </summary>
        public enum Type
        {
            NONE,
            PROMOTION,
            SERVICES,
            SHARE,
            PURCHASE,
            PURCHASE_RESTORE,
            DOWNLOAD,
            LOADING
        }

        [UnityEngine.Header("Process references")]
        public Node background;
        public Node decoration;
        public Texts texts;
        /// <summary>
        /// The song display's data is refreshed each time the popup is shown.
        /// </summary>
        public DisplaySong song;

        public Process() : base()
        {
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override bool CustomShow()
        {
            background.Create(true);
            SetFade(background, 0d);
            background.Sequence(Tweener_Color.Fade(background, 0.2d, 1d));

            decoration.Create(true);
            SetFade(decoration, 1d);
            // The decoration grows from scale 0 to 1 in 0.2 seconds. A second sequence rotates it
            // by (0, 0, -100) each second, and Incremental loops add each turn on top of the last,
            // so it keeps spinning without snapping back.
            SetScale(decoration, 0d);
            SetRotation(decoration, 0d);
            decoration.Spawn(
                decoration.Sequence(Tweener_Scale.Scale(decoration, 0.2d, 1d).SetEase(DG.Tweening.Ease.InOutSine)),
                decoration.Sequence(Tweener_Rotate.RotateBy(decoration, 1d, 0d, 0d, -100d), Tweener_Misc.Loops(decoration, DG.Tweening.LoopType.Incremental)));

            song.OnUpdateData();
            QuaroRio.Platform.Ad.Hide(QuaroRio.Platform.Ad.Type.SQUARE);
            return false;
        }

        public override bool CustomHide()
        {
            background.Sequence(Tweener_Color.Fade(background, 0.2d, 0d));
            decoration.Sequence(Tweener_Scale.Scale(decoration, 0.2d, 0d));
            // The status text is destroyed at once rather than faded out. The popup itself is
            // destroyed after 0.3 seconds, once the 0.2 second fades have ended.
            texts.process.Destroy(true);
            Sequence(Tweener_Delay.Delay(this, 0.3d), Tweener_Misc.Finish(this, () =>
            {
                Destroy(true);
                OnHide();
            }));
            QuaroRio.Platform.Ad.Display(QuaroRio.Platform.Ad.Type.SQUARE);
            return true;
        }

        /// <summary>
        /// id is used only by the download. link is the download address for DOWNLOAD and is handed
        /// straight back to action for LOADING.
        /// </summary>
        public virtual void Show(Process.Type type, Action<bool, string> action, int id, string link = "")
        {
            switch (type)
            {
                case Process.Type.LOADING:
                    // LOADING shows the popup, waits 0.25 seconds, then reports success with the
                    // link unchanged. It does not hide the popup.
                    texts.process.Create(true);
                    Show(() =>
                    {
                        Sequence(Tweener_Delay.Delay(this, 0.25d), Tweener_Misc.Finish(this, () =>
                        {
                            action(true, link);
                        }));
                    });
                    break;
                case Process.Type.DOWNLOAD:
                    texts.process.Create(true);
                    Show(() =>
                    {
                        StartCoroutine(ResouceDownloadWithCache.instance.CoroutineLoadFromCacheOrDownload(link, id, CachingType.Asset, (float progress) =>
                        {
                            // Progress is a fraction, so 0.37 shows "37%". (int)progress equals 1
                            // only once progress reaches 1.0, at which point the text becomes
                            // "Done!".
                            texts.process.SetData((int)(100 * progress) + "%");
                            if ((int)progress == 1)
                            {
                                texts.process.SetData("Done!");
                            }
                        }, (UnityEngine.WWW www, string path) =>
                        {
                            Sequence(Tweener_Delay.Delay(this, 0.1f), Tweener_Misc.Finish(this, () =>
                            {
                                // After 0.1 seconds, a non-null path reports success with that
                                // path and a null path reports failure. This method does not hide
                                // the popup in either case.
                                if (path != null)
                                {
                                    action(true, path);
                                }
                                else
                                {
                                    action(false, null);
                                }
                            }));
                        }));
                    });
                    break;
            }
        }

        public virtual void Show(Process.Type type, Action<bool> resultCallback, string nameSkin = "")
        {
            switch (type)
            {
                case Process.Type.PROMOTION:
                    // PROMOTION shows the popup only when ads are enabled, the connection is not
                    // SLOW and the previous state was MENU. In that case it stays up for 2
                    // seconds, hides and reports false. Any other previous state reports true at
                    // once, and DISABLE or SLOW report false.
                    switch (QuaroRio.Platform.Ad.state)
                    {
                        case QuaroRio.Platform.Ad.State.DISABLE:
                            resultCallback(false);
                            break;
                        case QuaroRio.Platform.Ad.State.ENABLE:
                            if (QuaroRio.Platform.Internet.Status() == QuaroRio.Platform.Internet.Type.SLOW)
                            {
                                resultCallback(false);
                                break;
                            }
                            switch (controller.previousState)
                            {
                                case Controller.State.MENU:
                                    Show(() =>
                                    {
                                        Hide(2d, () =>
                                        {
                                            resultCallback(false);
                                        });
                                    });
                                    break;
                                default:
                                    resultCallback(true);
                                    break;
                            }
                            break;
                    }
                    break;
                case Process.Type.SERVICES:
                    if (QuaroRio.Platform.Internet.Status() == QuaroRio.Platform.Internet.Type.SLOW)
                    {
                        resultCallback(false);
                        break;
                    }
                    // When State() is false, the popup is shown and the leaderboard request is
                    // made from its Show callback. Hide(5d) is scheduled at the same moment, so
                    // this branch reports false after about 5 seconds whatever the leaderboard
                    // call does. When State() is true, leaderboards open directly and true is
                    // reported.
                    if (!QuaroRio.Platform.Services.State())
                    {
                        Show(() =>
                        {
                            QuaroRio.Platform.Services.ShowLeaderboards((bool shown) =>
                            {
                                Hide(() => { });
                            });
                        });
                        Hide(5d, () =>
                        {
                            resultCallback(false);
                        });
                    }
                    else
                    {
                        QuaroRio.Platform.Services.ShowLeaderboards();
                        resultCallback(true);
                    }
                    break;
                case Process.Type.SHARE:
                    // Sharing bypasses the popup: nameSkin and the callback go straight to
                    // NativeShare.Share.
                    NativeShare.Share(nameSkin, null, resultCallback);
                    break;
                case Process.Type.PURCHASE:
                    // The 15 second Hide is scheduled before Show as a time limit. It hides the
                    // popup and reports false regardless of the purchase outcome, so a caller can
                    // receive both this false and the purchase result.
                    Hide(15d, () =>
                    {
                        resultCallback(false);
                    });
                    Show(() =>
                    {
                        Sequence(Tweener_Delay.Delay(this, 1d), Tweener_Misc.Finish(this, () =>
                        {
                            // After a 1 second wait, SUCCESS reports true and NONE, CANCEL or
                            // NOTRESPONDING report false, and only then is the popup hidden.
                            QuaroRio.Platform.Purchases.Purchase(nameSkin, (QuaroRio.Platform.Purchases.State state) =>
                            {
                                switch (state)
                                {
                                    case QuaroRio.Platform.Purchases.State.SUCCESS:
                                        resultCallback(true);
                                        break;
                                    case QuaroRio.Platform.Purchases.State.NONE:
                                    case QuaroRio.Platform.Purchases.State.CANCEL:
                                    case QuaroRio.Platform.Purchases.State.NOTRESPONDING:
                                        resultCallback(false);
                                        break;
                                }
                                Hide(() => { });
                            });
                        }));
                    });
                    break;
                case Process.Type.PURCHASE_RESTORE:
                    Hide(15d, () =>
                    {
                        resultCallback(false);
                    });
                    Show(() =>
                    {
                        Sequence(Tweener_Delay.Delay(this, 1d), Tweener_Misc.Finish(this, () =>
                        {
                            QuaroRio.Platform.Purchases.Restore((QuaroRio.Platform.Purchases.State state) =>
                            {
                                // Unlike PURCHASE, restore hides the popup first and reports the
                                // result from Hide's callback.
                                Hide(() =>
                                {
                                    switch (state)
                                    {
                                        case QuaroRio.Platform.Purchases.State.SUCCESS:
                                            resultCallback(true);
                                            break;
                                        case QuaroRio.Platform.Purchases.State.NONE:
                                        case QuaroRio.Platform.Purchases.State.CANCEL:
                                        case QuaroRio.Platform.Purchases.State.NOTRESPONDING:
                                            resultCallback(false);
                                            break;
                                    }
                                });
                            });
                        }));
                    });
                    break;
            }
        }

        /// <summary>
        /// Waits pause seconds, then hides and runs action from Hide's callback. Show uses it with
        /// 2, 5 and 15 seconds.
        /// </summary>
        public virtual void Hide(double pause, System.Action action)
        {
            Sequence(Tweener_Delay.Delay(this, pause), Tweener_Misc.Finish(this, () =>
            {
                Hide(() =>
                {
                    action();
                });
            }));
        }
    }
}
