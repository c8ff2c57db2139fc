/*
 * Every time this object is enabled, it finds each UIWidgetContainer on its own GameObject and
 * tells any UITable and UIGrid there to redo its layout. With several containers, the same table
 * and grid are repositioned once per container.
 */
using UnityEngine;

public class ContainerRepositionOnEnable : MonoBehaviour
{
	private UIWidgetContainer[] mContainers;

	private void Start()
	{
	}

	private void OnEnable()
	{
		Reposition();
	}

	public void Reposition()
	{
		// The container list is fetched again on every call, so containers added or removed since
		// the last enable are picked up.
		mContainers = gameObject.GetComponents<UIWidgetContainer>();
		if (mContainers.Length == 0)
		{
			return;
		}
		int i = 0;
		for (int count = mContainers.Length; i < count; i++)
		{
			UITable table = mContainers[i].GetComponent<UITable>();
			if (table != null)
			{
				table.Reposition();
			}
			UIGrid grid = mContainers[i].GetComponent<UIGrid>();
			if (grid != null)
			{
				grid.Reposition();
			}
		}
	}
}
