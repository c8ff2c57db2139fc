using UnityEngine;

/// <summary>
/// One tab of a menu popup: showing a tab turns its object on, hiding turns it off.
/// </summary>
public abstract class TabMenuBase : MonoBehaviour
{
    public virtual void ShowTab()
    {
        gameObject.SetActive(true);
    }

    public virtual void HideTab()
    {
        gameObject.SetActive(false);
    }
}
