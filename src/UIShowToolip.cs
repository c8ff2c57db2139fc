/*
 * Shows the shared tooltip at this object's world position plus revisingPosition while hovered and
 * hides it on leave; with IsStringKey set, the text is treated as a localization key.
 */
using UnityEngine;

public class UIShowToolip : MonoBehaviour
{
    public string tooltipDesc;
    public Vector3 revisingPosition = Vector3.zero;
    public bool IsStringKey = false;
    
    public void OnHover(bool state)
    {
        // A null description skips hiding as well as showing, while an empty one still shows.
        if (tooltipDesc == null)
        {
            return;
        }

        if (state)
        {
            var tooltipDescription = IsStringKey ? Localization.Get(tooltipDesc, true) : tooltipDesc;
            CommonToolTip.Instance.Show(tooltipDescription, new Vector3(gameObject.transform.position.x, 
                                                            gameObject.transform.position.y, gameObject.transform.position.z) + 
                                                            revisingPosition);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }
}
