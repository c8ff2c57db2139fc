// Plain stand-in for the Unity engine (UnityEngine.UI): not the engine itself.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI elements: colour and material are kept; drawing is a no-op.</summary>
    public abstract class Graphic : UIBehaviour
    {
        public static Material defaultGraphicMaterial { get; } = new Material { name = "Default UI Material" };
        protected Material m_Material;
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Only the interactable flag is read here. In Unity, Selectable also reports false when a
        /// parent CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        private void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class CanvasScaler : UIBehaviour { }
}
