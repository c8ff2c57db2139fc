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

	/// <summary>
	/// Relayouts every UITable and UIGrid on this object's widget containers; the containers are
	/// fetched anew each call, so ones added later are picked up.
	/// </summary>
	public void Reposition()
	{
		mContainers = gameObject.GetComponents<UIWidgetContainer>();
		// No containers means nothing to lay out.
		if (mContainers.Length == 0)
		{
			return;
		}
		int i = 0;
		for (int num = mContainers.Length; i < num; i++)
		{
			UITable component = mContainers[i].GetComponent<UITable>();
			if (component != null)
			{
				component.Reposition();
			}
			UIGrid component2 = mContainers[i].GetComponent<UIGrid>();
			if (component2 != null)
			{
				component2.Reposition();
			}
		}
	}
}
