/*
 * Animates a row of RectTransforms so that one page widens to openWidth while the rest shrink to
 * closedWidth. Each width moves at a fixed animationSpeed per second in its own coroutine. Awake
 * snaps every page closed. OpenPage stops every running animation before starting new ones, so two
 * targets never pull on one rect.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PageUIHandler : MonoBehaviour
{
    [SerializeField]
    private float openWidth = 150f;

    [SerializeField]
    private float closedWidth = 15f;

    [SerializeField]
    private float animationSpeed = 200f;

    [SerializeField]
    private List<RectTransform> pageRects = new List<RectTransform>();

    private void Awake()
    {
        // Set all pages to closed width initially
        foreach (RectTransform rt in pageRects)
        {
            rt.sizeDelta = new Vector2(closedWidth, rt.sizeDelta.y);
        }
    }

    public void OpenPage(int index)
    {
        if (index < 0 || index >= pageRects.Count) return;

        StopAllCoroutines();

        for (int i = 0; i < pageRects.Count; i++)
        {
            RectTransform rt = pageRects[i];
            float targetWidth = (i == index) ? openWidth : closedWidth;
            StartCoroutine(AnimateWidth(rt, targetWidth));
        }
    }

    private IEnumerator AnimateWidth(RectTransform rect, float targetWidth)
    {
        float currentWidth = rect.sizeDelta.x;
        while (!Mathf.Approximately(currentWidth, targetWidth))
        {
            // MoveTowards steps a constant number of units per second: going from 15 to 150 at 200
            // units/s, an open takes about 0.68 s.
            currentWidth = Mathf.MoveTowards(currentWidth, targetWidth, animationSpeed * Time.deltaTime);
            rect.sizeDelta = new Vector2(currentWidth, rect.sizeDelta.y);
            yield return null;
        }
        rect.sizeDelta = new Vector2(targetWidth, rect.sizeDelta.y);
    }
}
