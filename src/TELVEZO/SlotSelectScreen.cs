/*
 * Base screen for lists of selectable slots. Slot views are either clones of a prototype, made per
 * item and destroyed on the next show, or the enabled Slot children found at Awake, reused by
 * index and deactivated. Each show clears the old views and then calls DisplaySlots, which
 * subclasses override and fill through GetNextSlot. SelectSlot is an empty hook for subclasses.
 */
namespace TELVEZO
{
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class SlotSelectScreen : UIScreen
{      
      [Header("Sub Settings")]  
        private bool dynamicViewCreation;
        public GameObject prototype;
        private List<Slot> staticViews = new List<Slot>();
        private List<Slot> dynamicViews = new List<Slot>();
#region UNITY_RUNTIME 

protected virtual void Awake()
{
     // Decided once at Awake, before the first show; setting a prototype later has no effect.
     dynamicViewCreation = prototype != null;
        if (!dynamicViewCreation)
        {
            // Inactive children are included, but only enabled Slot components are kept; their
            // hierarchy order becomes the index that GetNextSlot uses.
            var views = GetComponentsInChildren<Slot>(true).ToList().Where(s=>s.enabled).ToList();
            for (int i = 0; i < views.Count; i++)
            {
                staticViews.Add(views[i]);
            }
        }
        // Turn off all views by default
        if (prototype)
        {
            // The prototype stays inactive as a template, and its clones copy that inactive state.
            prototype.SetActive(false);
        }
    HideSlots();
}

protected override void OnShow()
{
    HideSlots();
    DisplaySlots();
}

#endregion  

#region  IMPLEMENTATION

protected virtual  void DisplaySlots()
{
    
}

public virtual void SelectSlot(int slot)
{

}

private void HideSlots()
{
    // Destroy spawned views
    if (dynamicViewCreation)
    {
        for (int i = 0; i < dynamicViews.Count; ++i)
        {
            // Spawned views are destroyed rather than reused, so each show rebuilds the list from
            // scratch.
            Destroy(dynamicViews[i].gameObject);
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

protected Slot GetNextSlot(int slotNumber) //reqiures child position to be same as index position
{
     Slot newView = null;
    // Determine which view to use
    if (dynamicViewCreation)
    {
        // Each call makes a new clone under the prototype's parent with its position and rotation;
        // slotNumber is not used in this branch.
        newView = Instantiate(prototype, prototype.transform.position, prototype.transform.rotation, prototype.transform.parent).GetComponentInChildren<Slot>(true);
        dynamicViews.Add(newView);
    }
    else
    {
        // In static mode, returns the view at index slotNumber, or null when the index is negative
        // or past the end.
        for (int i = 0; i < staticViews.Count; ++i)
        {
            if (i == slotNumber)
            {
                newView =  staticViews[i];
                break;
            }
        }
    }
    return newView;
}

#endregion

}
}
