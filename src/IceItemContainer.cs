using System.Collections.Generic;
using UnityEngine;

// Lays out its child transforms as an IceMoveItem chain along dir, ItemSize apart.
public class IceItemContainer : MonoBehaviour, IItemLayer
{
	[SerializeField]
	private Vector2 itemSize = new Vector2(100, 100);
	public CommonEnum.DIR dir = CommonEnum.DIR.DOWN;

	private IceMoveItem head;

	public Vector2 ItemSize
	{
		get { return itemSize; }
		set { itemSize = value; }
	}

	public IceMoveItem MoveItem
	{
		get { return head == null ? null : head.First; }
	}

	public List<Transform> ActiveItems
	{
		get
		{
			List<Transform> items = new List<Transform>();
			foreach (Transform child in transform) {
				if (child.gameObject.activeSelf) {
					items.Add(child);
				}
			}
			return items;
		}
	}

	// Links the children into a chain on the first call, then places them from the chain's head.
	public void Reposition()
	{
		if (head == null) {
			IceMoveItem prev = null;
			for (int i = 0; i < transform.childCount; i++) {
				prev = new IceMoveItem(transform.GetChild(i), i, itemSize.x, itemSize.y, Vector3.zero, dir, prev);
				if (head == null) {
					head = prev;
				}
			}
		}
		MoveItem.Reset();
	}
}
