/*
 * Implements the canvas hooks with DoozyUI: each UIScreen is shown or hidden through its
 * UIElement, and the history is cleared through UINavigation. While collecting screens, it copies
 * each screen's startHidden to its UIElement. It also attaches the element's in and out
 * animation-start events to the screen's OnScreenShowed and OnScreenHidden, which is how the
 * screens' OnShow and OnHide get called.
 */
namespace TELVEZO
{
    using DoozyUI;

    public class MasterCanvasDoozyUI : MasterCanvas
    {

        public override void ShowScreen<T>(bool immediate = true)
        {
            var screenToShow = GetScreen<T>();
            // If no screen of type T exists, the request is ignored without error.
            if(screenToShow)
            {
                ShowScreen(screenToShow, immediate);
            }
        }

        public override void HideScreen<T>(bool immediate = true)
        {
              var screenToHide = GetScreen<T>();
            if(screenToHide)
            {
                HideScreen(screenToHide, immediate);
            }
        }

        public override void ShowScreen(UIScreen screen, bool immediate = true)
        {
            // When the screen's object is active, its UIElement is driven directly; otherwise the
            // request goes through UIManager by element name and category.
            if(screen.gameObject.activeSelf)
            {
                var ui = screen.GetComponent<UIElement>();
                ui.Show(immediate);
            }
            else
            {
                var ui = screen.GetComponent<UIElement>();
                DoozyUI.UIManager.ShowUiElement(ui.elementName,ui.elementCategory, immediate);
            }

        }

        public override void HideScreen(UIScreen screen, bool immediate = true)
        {
            // Mirrors ShowScreen: direct UIElement call when active, otherwise through UIManager
            // by name and category.
            if(screen.gameObject.activeSelf)
            {
                var ui = screen.GetComponent<UIElement>();
                ui.Hide(immediate);
            }
            else
            {
                var ui = screen.GetComponent<UIElement>();
                DoozyUI.UIManager.HideUiElement(ui.elementName,ui.elementCategory, immediate);
            }

        }

        public override void ClearHistory()
        {
            UINavigation.ClearNavigationHistory();
        }

        protected override void FindScreens()
        {
            base.FindScreens();
            //Go thro them and make some changes so there is no need for awake or start in the screens
            foreach(var screen in screens)
            {
              var ui = screen.GetComponent<UIElement>();
              if(ui)
              {
                  ui.startHidden = screen.startHidden;
                  // Hooked to the start of the animations, so a screen's OnShow runs as it begins
                  // appearing rather than after the animation finishes.
                  ui.OnInAnimationsStart.AddListener(screen.OnScreenShowed);
                  ui.OnOutAnimationsStart.AddListener(screen.OnScreenHidden);
              }
            }
        }
    }
}
