// Stand-in for SuperScrollView's LoopListView2 and LoopListViewItem2, the store's scrolling lists
// (Screens/Store.cs). The list shows at most visibleItemCount rows from its first shown index; rows
// come from the item callback, which makes them with NewListViewItem. Rows that scroll out or are
// dropped by a new InitListView are deactivated and reused for the same prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoopListView2 : MonoBehaviour
{
    /// <summary>
    /// Row prefabs, found by their GameObject name.
    /// </summary>
    public List<GameObject> itemPrefabs = new List<GameObject>();
    /// <summary>
    /// Rows that fit in the viewport.
    /// </summary>
    public int visibleItemCount = 8;

    private readonly List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
    private readonly List<LoopListViewItem2> recycled = new List<LoopListViewItem2>();
    private Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
    private int itemTotalCount;
    private int firstIndex;

    public int ShownItemCount
    {
        get { return shown.Count; }
    }

    public LoopListViewItem2 GetShownItemByIndex(int index)
    {
        return index >= 0 && index < shown.Count ? shown[index] : null;
    }

    public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
    {
        this.itemTotalCount = itemTotalCount;
        this.onGetItemByIndex = onGetItemByIndex;
        ShowFrom(0);
    }

    /// <summary>
    /// Scrolls so that the row of itemIndex is shown, if it is not already.
    /// </summary>
    public void SetSnapTargetItemIndex(int itemIndex)
    {
        if (itemIndex < firstIndex || itemIndex >= firstIndex + shown.Count)
        {
            ShowFrom(Math.Max(0, Math.Min(itemIndex, itemTotalCount - visibleItemCount)));
        }
    }

    public LoopListViewItem2 NewListViewItem(string itemPrefabName)
    {
        LoopListViewItem2 item = recycled.Find(r => r.prefabName == itemPrefabName);
        if (item != null)
        {
            recycled.Remove(item);
        }
        else
        {
            GameObject clone = (GameObject) Instantiate(itemPrefabs.Find(p => p.name == itemPrefabName));
            item = clone.GetComponent<LoopListViewItem2>();
            if (item == null) item = clone.AddComponent<LoopListViewItem2>();
            item.prefabName = itemPrefabName;
            clone.transform.SetParent(transform, false);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    private void ShowFrom(int first)
    {
        foreach (LoopListViewItem2 item in shown)
        {
            item.gameObject.SetActive(false);
            recycled.Add(item);
        }
        shown.Clear();
        firstIndex = first;
        for (int i = first; i < itemTotalCount && shown.Count < visibleItemCount; i++)
        {
            LoopListViewItem2 item = onGetItemByIndex(this, i);
            if (item == null) break;
            shown.Add(item);
        }
    }
}

public class LoopListViewItem2 : MonoBehaviour
{
    internal string prefabName;
}
