using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Photon.Chat.UtilityScripts
{
    /// <summary>
    /// This script is attached to the SendButton (text) child of the SendButton GameObject in the demo scenes.
    /// It changes the Text component's color depending on the hover state.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextButtonTransition : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Text _text;
        public Color NormalColor = Color.white;
        public Color HoverColor = Color.black;
        public Selectable Selectable;

        public void Awake()
        {
            // Awake runs before OnEnable, so the colour reset there always has a Text.
            // RequireComponent ensures one is present.
            this._text = GetComponent<Text>();
        }

        public void OnEnable()
        {
            this._text.color = this.NormalColor;
        }

        public void OnDisable()
        {
            // Resets the colour so the text isn't left in the hover colour if it is disabled while
            // the pointer is over it.
            this._text.color = this.NormalColor;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // With no Selectable assigned, hover always applies. A non-interactable Selectable
            // blocks both the hover and the exit colour change.
            if (this.Selectable == null || this.Selectable.IsInteractable())
            {
                this._text.color = this.HoverColor;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (this.Selectable == null || this.Selectable.IsInteractable())
            {
                this._text.color = this.NormalColor;
            }
        }
    }
}
