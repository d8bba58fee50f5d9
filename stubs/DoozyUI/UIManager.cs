// Stand-in for DoozyUI's static UIManager (elements by name and category, the back button).
namespace DoozyUI
{
    public static class UIManager
    {
        public static void ShowUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            foreach (var e in UIElement.Find(elementName, elementCategory)) e.Show(instantAction);
        }

        public static void HideUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            foreach (var e in UIElement.Find(elementName, elementCategory)) e.Hide(instantAction);
        }

        public static void BackButtonEvent() { UINavigation.Back(); }
    }
}
