/*
 * Button that advertises an application supplied by the applications controller. OnCreate caches
 * the application's id, name and bundle, shows the name, and loads the icon sprite from Resources
 * using the bundle string as the path. A click passes the cached id and bundle to
 * Media.OpenApplication.
 */
using UnityEngine;

using UI = UnityEngine.UI;

using Button = QuaroRio.Entities.Button;
using Text = QuaroRio.Entities.Text;

namespace QuaroRio.Application.Misc
{
    using Media = QuaroRio.Platform.Media;

    public class DisplayApplication : Button
    {
        [Header("DisplayApplication references")]
        public Controller controller;
        public Node icon;
        public Text text;
        
        protected string id;
        protected string name;
        protected string bundle;
        
        #region [Main]
        protected override void OnCreate()
        {
            base.OnCreate();

            var application = controller.controllers.applications.GetApplication();

            // These values are cached because the click handler reads them after creation.
            this.id = application.id;
            this.name = application.name;
            this.bundle = application.bundle;

            text.SetData(name);
            icon.ChangeSprite(Resources.Load(bundle, typeof(Sprite)) as Sprite);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
        #region [On Pointer]
        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            
            Media.OpenApplication(id, bundle);
        }
        #endregion
    }
}
