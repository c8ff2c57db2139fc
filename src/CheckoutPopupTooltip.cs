using UnityEngine;

public class CheckoutPopupTooltip : MonoBehaviour
{
    [SerializeField] UILabel[] facilNames, facilEarnGolds;
    
    [SerializeField] UIGrid gridItem;
    
    [SerializeField] UISprite spriteBg;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the reference point in local space raised by 60 with z set to 0, e.g. local (10, 5)
    /// gives (10, 65, 0).
    /// </summary>
    private Vector3 CalculateTooltipPosition(Vector3 refPos)
    {
        float offsetX = 0f;
        float offsetY = 60f;
        // Convert the reference vector to the local space of this transform
        Vector3 localPos = transform.InverseTransformVector(refPos);

        // Calculate the adjusted position
        return new Vector3(localPos.x + offsetX, localPos.y + offsetY, 0);
    }
}
