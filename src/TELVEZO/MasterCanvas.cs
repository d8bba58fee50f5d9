/*
 * Singleton root of the UI screens. It collects every UIScreen below it, inactive ones included,
 * and looks them up by type. The show, hide and history methods are empty virtual hooks that a
 * subclass implements.
 */
namespace TELVEZO
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class MasterCanvas : SingletonInstance<MasterCanvas> 
    {
        protected List<UIScreen> screens = new List<UIScreen>();
       
        void Awake()
        {
            FindScreens();
        }

        public virtual void ShowScreen<T>(bool immediate = true) where T : UIScreen
        {
         
        }

        public virtual void HideScreen<T>(bool immediate = true) where T : UIScreen
        {

        }

        public virtual void ShowScreen(UIScreen screen, bool immediate = true)
        {

        }

        public virtual void HideScreen(UIScreen screen, bool immediate = true)
        {
         
        }

        public virtual void ClearHistory()
        {
        
        }

        protected virtual void FindScreens()
        {
            screens = GetComponentsInChildren<UIScreen>(true).ToList();
        }

        /// <summary>
        /// Returns the screen of type T in the panel hierarchy.
        /// </summary>
        public T GetScreen<T>() where T : UIScreen
        {
            // An empty list triggers a fresh search, which covers a lookup made before this
            // object's Awake has run.
            if (screens.Count == 0)
            {
                FindScreens();
            }
            // Returns the first screen in hierarchy order that is T or derives from it, or null
            // when none matches.
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i] is T)
                {
                    return (T)screens[i];
                }
            }
            return null;
        }
    }
}
