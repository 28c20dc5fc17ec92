/*
 * Each frame, finds the content child whose x position is nearest the scroll viewport's horizontal
 * centre and widens the dot at the same index to activeWidth, setting every other active dot to
 * normalWidth. Dots and content children are therefore paired by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class EllipsisController : MonoBehaviour
{
    public ScrollRect scrollRect;    
    public RectTransform content;  
    public RectTransform[] ellipsisDots;             

    public float activeWidth = 125f; 
    public float normalWidth = 20f; 

    void Update()
    {
        Vector3[] viewportCorners = new Vector3[4];
        scrollRect.viewport.GetWorldCorners(viewportCorners);
        // World corners run bottom-left, top-left, top-right, bottom-right, so corners 0 and 3
        // give the midpoint of the bottom edge.
        float viewportCenterX = (viewportCorners[0].x + viewportCorners[3].x) / 2f;

        float closestDistance = float.MaxValue;
        // With no content children this stays -1, and every active dot gets normalWidth.
        int closestChildIndex = -1;
        for (int i = 0; i < content.childCount; i++)
        {
            float childCenterDistance = Mathf.Abs(viewportCenterX - content.GetChild(i).position.x);
            if (childCenterDistance < closestDistance)
            {
                closestDistance = childCenterDistance;
                closestChildIndex = i;
            }
        }


        for (int i = 0; i < ellipsisDots.Length; i++)
        {
            if (!ellipsisDots[i].gameObject.activeInHierarchy) continue; 

            float targetWidth = (i == closestChildIndex) ? activeWidth : normalWidth;
            ellipsisDots[i].sizeDelta = new Vector2(targetWidth, ellipsisDots[i].sizeDelta.y); 
    
        }
            
    }
}
