/*
 * Steps a horizontal ScrollRect through evenly spaced backgrounds, easing each move over
 * scrollDuration in a coroutine and reporting the new index through OnScroll. ScrollToNextItem
 * advances the shared scrollPosition and hands off to StartScrollTo. StartScrollTo cancels any
 * running ease before starting another, so only one coroutine moves the view. When an ease lands
 * on the last background, the view snaps back to the start and index 0 is reported.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class AutoScrollHandler : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private int numOfBackgrounds = 2;

    [SerializeField]
    private float scrollDuration = 0.3f;

    private float scrollAmount;

    private int scrollPosition;

    private Coroutine scrollCoroutine;

    public UnityEvent<int> OnScroll;

    private void Start()
    {
        // Spacing between backgrounds in normalized units: with 3 backgrounds this is 0.5, so
        // indexes 0, 1 and 2 map to positions 0, 0.5 and 1.
        scrollAmount = 1f / (numOfBackgrounds - 1);
        OnScroll?.Invoke(0);
    }

    // Call this to scroll to the next background
    //OnClick Next
    public void ScrollToNextItem()
    {
        //End of Scroll
        if (scrollPosition >= numOfBackgrounds - 1)
            return;

        scrollPosition += 1;
        StartScrollTo(scrollPosition);
    }

    // Call this to scroll to a specific background by index
    public void StartScrollTo(int index)
    {
        if (scrollCoroutine != null)
            StopCoroutine(scrollCoroutine);

        float targetNormalizedPosition = scrollAmount * index;

        scrollPosition = index;
        OnScroll?.Invoke(scrollPosition);

        scrollCoroutine = StartCoroutine(SmoothScrollTo(targetNormalizedPosition));
    }

    // Smooth scrolling coroutine
    private IEnumerator SmoothScrollTo(float target)
    {
        float start = scrollRect.horizontalNormalizedPosition;
        float elapsed = 0;
        while (elapsed < scrollDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / scrollDuration);
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(start, target, t);
            yield return null;
        }

        scrollRect.horizontalNormalizedPosition = target;

        // Runs after the ease has reached the last background in the previous frame, so the view
        // jumps back to 0 and OnScroll fires a second time with index 0.
        if (scrollPosition >= numOfBackgrounds - 1)
        {
            scrollRect.horizontalNormalizedPosition = 0;
            scrollPosition = 0;
            OnScroll?.Invoke(scrollPosition);
        }
    }
}
