// Stand-in for TextMesh Pro's input field (TMPro TMP_InputField): text, focus and events; Return/Enter submits while focused (legacy Input).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IHostDescribable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = "";
        [SerializeField] protected int m_CharacterLimit;
        [SerializeField] protected bool m_ReadOnly;
        [SerializeField] protected bool m_ShouldActivateOnSelect = true;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();
        [NonSerialized] private bool m_AllowInput;
        [NonSerialized] private bool m_ShouldActivateNextUpdate;
        [NonSerialized] private int m_Caret;

        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public bool isFocused => m_AllowInput;

        public string text { get => m_Text; set => SetText(value, true); }

        protected void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            m_Caret = Math.Min(m_Caret, value.Length);
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

        private void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        // As in TMP, activation is requested here and takes effect in LateUpdate.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_ShouldActivateNextUpdate = true;
        }

        internal void ActivateNow()
        {
            m_ShouldActivateNextUpdate = false;
            if (m_AllowInput || !IsActive() || !IsInteractable()) return;
            m_AllowInput = true;
            // The caret is put after the last character and nothing is selected; TMP selects all
            // text on focus by default.
            m_Caret = (m_Text ?? "").Length;
        }

        /// <summary>
        /// clearSelection is ignored here, since this stub keeps no selection to clear.
        /// </summary>
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            UpdateLabel();
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            if (m_ShouldActivateOnSelect) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        // Return/Enter on a focused single-line field: onSubmit, then the field is deactivated (onEndEdit).
        internal void SubmitNow()
        {
            if (!m_AllowInput) return;
            m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
        }

        protected virtual void Update()
        {
            if (!m_AllowInput) return;
            // Keys are read only through legacy Input, and no characters are typed in. Escape only
            // ends editing and keeps the text, whereas TMP by default restores the text held when
            // editing began.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) SubmitNow();
            else if (Input.GetKeyDown(KeyCode.Escape)) DeactivateInputField();
        }

        protected virtual void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate) ActivateNow();
        }

        public string HostDescribe()
        {
            var s = $"input: '{m_Text}'";
            if (m_AllowInput) s += " [focused]";
            return s + InteractableSuffix;
        }
    }
}
