/*
 * Turns an upward drag on this element into a panel slide. A release more than 50 pixels above the
 * press point tweens the panel up by slideDistance, fires onSlideUpComplete, then tweens it back
 * to the position stored at Start. hasSlidUp blocks new swipes from the start of the slide until
 * the return tween ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SwipeUpEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform panelToSlide;
    public UnityEvent onSlideUpComplete;
    private Vector2 startPos;
    private float swipeThreshold = 50f;
    public float slideDistance = 300f;
    public float slideDuration = 0.3f;

    private bool hasSlidUp = false;
    private Vector2 originalPosition;

    void Start()
    {
        originalPosition = panelToSlide.anchoredPosition;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        startPos = eventData.position;
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        if (hasSlidUp) return;

        // Only vertical movement counts; for example, pressing at y 100 and releasing at y 160
        // slides.
        if(eventData.position.y - startPos.y > swipeThreshold)
        {   
            SlidePanelUp();
        }
    }

    void SlidePanelUp()
    {
        hasSlidUp = true;

        panelToSlide.DOAnchorPosY(originalPosition.y + slideDistance, slideDuration)
            .SetEase(Ease.OutQuad)
            .OnComplete(() =>
            {
                onSlideUpComplete?.Invoke();
                Invoke("ResetPanel", 0f);
            });
    }

    public void ResetPanel()
    {
        panelToSlide.DOAnchorPos(originalPosition, slideDuration)
            .SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                hasSlidUp = false; 
            });
    }
}
