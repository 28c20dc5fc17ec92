/*
 * Each frame, sets the preferred width and height of every content child that has a LayoutElement.
 * The size lies between the min and max values and depends on the child's horizontal distance from
 * a point half the viewport's width along the viewport's local x axis. Items near that point grow
 * and those farther away shrink.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewItemResizer : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform content;

    public float maxWidth = 400f;
    public float maxHeight = 400f;
    public float minWidth = 300f;
    public float minHeight = 300f;
    public float range = 600f;

    void Update()
    {
        float viewportCenterX = scrollRect.viewport.rect.width * 0.5f;

        for (int i = 0; i < content.childCount; i++)
        {
            if (!(content.GetChild(i) is RectTransform child)) continue;
            
                Vector3 worldPos = child.position;
                Vector3 localPos = scrollRect.viewport.InverseTransformPoint(worldPos);
                float distance = Mathf.Abs(localPos.x - viewportCenterX);
                // t falls linearly from 1 at zero distance to 0 at range; for example, distance
                // 150 with range 600 gives t 0.75, so both width and height come out at 375.
                float t = Mathf.Clamp01(1f - distance / range);
                float newWidth = Mathf.Lerp(minWidth, maxWidth, t);
                float newHeight = Mathf.Lerp(minHeight, maxHeight, t);

                LayoutElement layoutElement = child.GetComponent<LayoutElement>();
                if (layoutElement != null)
                {
                    layoutElement.preferredWidth = newWidth;
                    layoutElement.preferredHeight = newHeight;
                }

                Debug.Log($"{child.name} localX={localPos.x}, distance={distance}, width={newWidth}");
        }

    }

    /// <summary>
    /// Rebuilds layouts bottom-up: each child, then content, the viewport and the scroll rect, and
    /// finally flushes all canvases.
    /// </summary>
    private void ForceRebuildUI()
    {
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i) is RectTransform child)
                LayoutRebuilder.ForceRebuildLayoutImmediate(child);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.viewport);
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.GetComponent<RectTransform>());

        Canvas.ForceUpdateCanvases();
    }
}
