/*
 * Receives pointer events for an inn skill slot. Every handler is empty except pointer-up, which
 * only logs when UICamera.Raycast at the mouse position returns false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillSlotForInnInputHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    private void Awake()
    {}

    public void OnPointerEnter(PointerEventData eventData)
    {}

    public void OnPointerExit(PointerEventData eventData)
    {}

    public void OnPointerDown(PointerEventData eventData)
    {}

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!UICamera.Raycast(Input.mousePosition))
        {
            Debug.Log("사용 안하면 지워야 함");
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {}
}
