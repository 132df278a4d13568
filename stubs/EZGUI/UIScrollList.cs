// Stand-in for EZ GUI's UIScrollList: keeps its scroll position and its items, each an object under
// the list made from a prefab (a UIListButton for a button prefab, else a UIListItem).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour {
	public float ScrollPosition;
	public List<UIListItem> items = new List<UIListItem>(); // host side: read by the player's show

	public IUIObject CreateItem(GameObject prefab, string text) {
		GameObject obj = new GameObject(prefab.name);
		obj.transform.parent = transform;
		UIListItem item;
		if (prefab.GetComponent<UIListButton>() != null) {
			item = obj.AddComponent<UIListButton>();
		} else {
			item = obj.AddComponent<UIListItem>();
		}
		item.Text = text;
		return item;
	}

	public void AddItem(IUIObject item) {
		if (!items.Contains((UIListItem)item)) {
			items.Add((UIListItem)item);
		}
	}

	public void ClearList(bool destroy) {
		if (destroy) {
			foreach (UIListItem item in items) {
				Destroy(item.gameObject);
			}
		}
		items.Clear();
	}

	// Lays the items out one under another; nothing is drawn, so there is nothing to keep.
	public void RepositionItems() {
	}
}
