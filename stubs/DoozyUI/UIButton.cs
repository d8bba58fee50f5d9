// Stand-in for DoozyUI's UIButton, NavigationPointer and UINavigation (click navigation and its history).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DoozyUI
{
    [Serializable]
    public class NavigationPointer
    {
        public string category = "";
        public string name = "";
        public NavigationPointer() { }
        public NavigationPointer(string category, string name) { this.category = category; this.name = name; }
    }

    [Serializable]
    public class NavigationPointerData
    {
        public bool addToNavigationHistory;
        public List<NavigationPointer> show = new List<NavigationPointer>();
        public List<NavigationPointer> hide = new List<NavigationPointer>();
    }

    /// <summary>History of navigations; going back hides what one showed and shows what it hid.</summary>
    public static class UINavigation
    {
        static readonly Stack<NavigationPointerData> history = new Stack<NavigationPointerData>();

        public static void ClearNavigationHistory() { history.Clear(); }

        internal static void Navigate(List<NavigationPointer> show, List<NavigationPointer> hide)
        {
            foreach (var p in hide) UIManager.HideUiElement(p.name, p.category, false);
            foreach (var p in show) UIManager.ShowUiElement(p.name, p.category, false);
        }

        internal static void Add(NavigationPointerData d)
        {
            history.Push(new NavigationPointerData { show = new List<NavigationPointer>(d.show), hide = new List<NavigationPointer>(d.hide) });
        }

        internal static void Back()
        {
            if (history.Count == 0) return;
            var d = history.Pop();
            Navigate(d.hide, d.show);
        }
    }

    /// <summary>A pointer click on its object, or ExecuteClick, performs onClickNavigation.</summary>
    public class UIButton : MonoBehaviour, IPointerClickHandler
    {
        public string buttonCategory = "";
        public string buttonName = "";
        public NavigationPointerData onClickNavigation = new NavigationPointerData();

        public void ExecuteClick()
        {
            UINavigation.Navigate(onClickNavigation.show, onClickNavigation.hide);
            if (onClickNavigation.addToNavigationHistory) UINavigation.Add(onClickNavigation);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) ExecuteClick();
        }
    }
}
