// Stand-in for DoozyUI's UIElement (a shown/hidden UI panel; no animation here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    /// <summary>Show/Hide raise the animation-start events at once; hidden with disableWhenHidden deactivates the object.</summary>
    public class UIElement : MonoBehaviour
    {
        static readonly List<UIElement> all = new List<UIElement>();

        public string elementCategory = "";
        public string elementName = "";
        public bool startHidden;
        public bool disableWhenHidden;
        public UnityEvent OnInAnimationsStart = new UnityEvent();
        public UnityEvent OnOutAnimationsStart = new UnityEvent();

        bool touched;
        public bool isVisible { get; private set; } = true;

        public UIElement() { all.Add(this); }

        internal static IEnumerable<UIElement> Find(string name, string category)
        {
            all.RemoveAll(e => !e);
            return all.Where(e => e.elementName == name && e.elementCategory == category).ToList();
        }

        void Start()
        {
            if (!touched && startHidden) SetHidden();
        }

        public void Show(bool instantAction)
        {
            touched = true;
            isVisible = true;
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            OnInAnimationsStart.Invoke();
        }

        public void Hide(bool instantAction)
        {
            touched = true;
            OnOutAnimationsStart.Invoke();
            SetHidden();
        }

        void SetHidden()
        {
            isVisible = false;
            if (disableWhenHidden) gameObject.SetActive(false);
        }
    }
}
