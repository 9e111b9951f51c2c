/*
 * Keeps a growing pool of TaskItem slots laid out two to a column. Only the first numItems are
 * active, and ExtendButton sits in the next free cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskItemsContainer: MonoBehaviour
{
	public TaskItem TaskItem;
	public Transform ExtendButton;
	public float CellWidth = 190f;
	public float CellHeight = 190f;

	List<TaskItem> itemsList = new List<TaskItem>();

	public int numItems
	{
		get
		{
			return getItems().Count;
		}

		set
		{
			int n = itemsList.Count;
			if(value > n)
				for(int i = n; i< value; i++)
					AddNewItem();
			// Items are never destroyed; shrinking only deactivates those past value.
			for(int i = 0; i < n; ++i)
			{
				if(i < value)
				{
					itemsList[i].gameObject.SetActive(true);
				}
				else
				{
					itemsList[i].gameObject.SetActive(false);
				}
			}
			// Index n sits in column n/2, in the top row if n is even and the bottom row if odd.
			// With value 3, the button goes to column 1, bottom row.
			ExtendButton.localPosition = new Vector3((value / 2) * CellWidth,value % 2 == 0 ? 0: -CellHeight, 0);
		}
	}

	public List<TaskItem> getItems()
	{
		List<TaskItem> res = new List<TaskItem>();
		// Active items are returned top row first, then bottom row, and numItems counts only these
		// active items.
		for(int i = 0, n = itemsList.Count; i < n; i+=2)
			if(itemsList[i].gameObject.activeSelf)
				res.Add(itemsList[i]);
		for(int i = 1, n = itemsList.Count; i < n; i+=2)
			if(itemsList[i].gameObject.activeSelf)
				res.Add(itemsList[i]);
		return res;
	}

	void AddNewItem()
	{
        float n = itemsList.Count;
		TaskItem newSlot = Instantiate(TaskItem) as TaskItem;
		newSlot.transform.parent = transform;
		newSlot.transform.localScale = TaskItem.transform.localScale;
        newSlot.transform.localPosition = new Vector3(Mathf.Floor(n / 2) * CellWidth, n % 2 == 0 ? 0 : -CellHeight, 0);
		itemsList.Add(newSlot);
	}
}
