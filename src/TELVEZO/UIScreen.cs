/*
 * Base class for screens. Show and Hide forward to the MasterCanvas singleton, which performs the
 * transition. OnScreenShowed and OnScreenHidden are the callbacks the canvas attaches to a
 * transition's start. They update isVisible, run the OnShow or OnHide override, then invoke the
 * inspector events.
 */
namespace TELVEZO
{
    using DoozyUI;
    using UnityEngine;
    using UnityEngine.Events;

    public class UIScreen : MonoBehaviour
    {
        [Header("Screen")]  
        public bool startHidden = true;
        /// <summary>
        /// Changed here only by the two transition callbacks below.
        /// </summary>
        public  bool isVisible = false;
        public UnityEvent onShowAction;
        public UnityEvent onHideAction;

        public void Show(bool immediate = true)
        {
            SingletonInstance<MasterCanvas>.Instance.ShowScreen(this, immediate);
        }

        public void Hide(bool immediate = true)
        {
            SingletonInstance<MasterCanvas>.Instance.HideScreen(this, immediate);
        }

        public void OnScreenShowed()
        {
            isVisible = true;
            OnShow();
            if(onShowAction!=null) onShowAction.Invoke();
        }

        public void OnScreenHidden()
        {
            isVisible = false;
            OnHide();
            if(onHideAction!=null) onHideAction.Invoke();
        }

        protected virtual void OnShow()
        {

        }

        protected virtual void OnHide()
        {

        }
    }
}
