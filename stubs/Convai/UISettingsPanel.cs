// Stand-in for Convai's settings panel (Convai.Scripts.Runtime.UI, an AI-character SDK's UI): shows/hides its first child's CanvasGroup.
using UnityEngine;

namespace Convai.Scripts.Runtime.UI
{
    public class UISettingsPanel : MonoBehaviour
    {
        public void ToggleSettingsPanel(bool show)
        {
            var group = transform.childCount > 0 ? transform.GetChild(0).GetComponent<CanvasGroup>() : null;
            if (group == null) return;
            group.alpha = show ? 1f : 0f;
            group.interactable = show;
            group.blocksRaycasts = show;
        }
    }
}
