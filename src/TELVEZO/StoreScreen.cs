namespace TELVEZO
{
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Store list; with a prototype a view is cloned per item, otherwise the child view whose sku
/// matches is reused.
/// </summary>
public class StoreScreen : UIScreen
{
  
      [Header("Sub Settings")]  
    // Dynamic spawning
    private bool dynamicViewCreation;
    public GameObject prototype;

    // Static views
    private List<StoreItemView> staticViews = new List<StoreItemView>();
    private List<StoreItemView> dynamicViews = new List<StoreItemView>();

    protected Dictionary<string, StoreItemBase> storeItems = new Dictionary<string, StoreItemBase>();

    #region UNITY_RUNTIME
    /// <summary>
    /// Nothing is built on show; items appear only through DisplayStore.
    /// </summary>
    protected override void OnShow()
    {
        
    }

    protected override void OnHide()
    {
        HideButtons();
    }

    /// <summary>
    /// Runs on the first activation, which may be the Show() inside DisplayStore, so the views are known before the
    /// first store is displayed.
    /// </summary>
    private void Awake()
    {
        // Check for dynamic views
        dynamicViewCreation = prototype != null;
        if (!dynamicViewCreation)
        {
            // Unlike the slot screen, only active child views are found here.
            var views = GetComponentsInChildren<StoreItemView>();
            for (int i = 0; i < views.Length; i++)
            {
                staticViews.Add(views[i]);
            }
        }
        // Turn off all views by default
        if (prototype)
        {
            prototype.SetActive(false);
        }
        HideButtons();
    }
    #endregion

    /// <summary>
    /// The parameter hides the storeItems field, which this method never fills.
    /// </summary>
    public void DisplayStore(Store store,Dictionary<string,StoreItemBase> storeItems)
    {
        HideButtons();
        // Shown before filling; show handlers run when the in animation starts.
        Show();
            foreach (var storeItem in storeItems)
            {
                var storeView = GetNextButton(storeItem.Key);
                // In static mode, items with no view of the same sku are skipped.
                if (storeView)
                {
                    storeView.SetItem(store,storeItem.Value);
                }
            }
    }

    void HideButtons()
    {
         // Destroy spawned views
        if (dynamicViewCreation)
        {
            for (int i = 0; i < dynamicViews.Count; ++i)
            {
                GameObject.Destroy(dynamicViews[i].gameObject);
            }
            dynamicViews.Clear();
        }
        else
        {
            // Disable static views
            for (int i = 0; i < staticViews.Count; ++i)
            {
                staticViews[i].gameObject.SetActive(false);
            }
        }
    }

    StoreItemView GetNextButton(string sku) //reqiures child position to be same as index position
    {
        StoreItemView newView = null;
        // Determine which view to use
        if (dynamicViewCreation)
        {
            newView = Instantiate(prototype, prototype.transform.position, prototype.transform.rotation, prototype.transform.parent).GetComponentInChildren<StoreItemView>(true);
            dynamicViews.Add(newView);
        }
        else
        {
            for (int i = 0; i < staticViews.Count; ++i)
            {
                // Throws if a static view has a null sku.
                if (staticViews[i].itemSku.Equals(sku))
                {
                    newView = staticViews[i];
                    break;
                }
            }
        }
        return newView;
    }
}
}
