using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Shows a list of entries as rows cloned from a prototype row (its first child row when unassigned, kept hidden).
    /// Rows are reused from one fill to the next; rows beyond the count are hidden.
    /// </summary>
    public class ListView : MonoBehaviour
    {
        public BaseListItemView prototype;

        List<BaseListItemView> rows = new List<BaseListItemView>();

        public void InitListView(int count, Action<BaseListItemView> onItemCreated, Action<BaseListItemView> onItemIndexUpdated)
        {
            if (!prototype)
            {
                prototype = GetComponentInChildren<BaseListItemView>(true);
            }
            prototype.gameObject.SetActive(false);
            for (int i = 0; i < count; i++)
            {
                if (i == rows.Count)
                {
                    rows.Add(Instantiate(prototype, prototype.transform.parent));
                    onItemCreated?.Invoke(rows[i]);
                }
                rows[i].ItemIndex = i;
                rows[i].gameObject.SetActive(true);
                onItemIndexUpdated?.Invoke(rows[i]);
            }
            for (int i = count; i < rows.Count; i++)
            {
                rows[i].gameObject.SetActive(false);
            }
        }
    }
}
