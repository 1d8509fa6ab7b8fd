using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button showing the selected item; clicking it opens a list of the items below it.
/// </summary>
public class ComboBox<T>
{
	private Rect rect;
	private List<T> items;
	private int selectedItem = 0;
	private bool isOpen = false;

	public ComboBox(Rect rect, List<T> items)
	{
		this.rect = rect;
		this.items = items;
	}

	public void Update()
	{
		if (GUI.Button(rect, items[selectedItem].ToString()))
		{
			isOpen = !isOpen;
		}

		if (isOpen)
		{
			for (int i = 0; i < items.Count; i++)
			{
				Rect itemRect = new Rect(rect.x, rect.y + (i + 1) * rect.height, rect.width, rect.height);
				if (GUI.Button(itemRect, items[i].ToString()))
				{
					selectedItem = i;
					isOpen = false;
				}
			}
		}
	}

	public T GetSelectedItemData()
	{
		return items[selectedItem];
	}
}
