using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class UnityEventTimer : MonoBehaviour
{
    [SerializeField]
    private bool onStart = true;

    [SerializeField]
    protected float initialDelay;

    [SerializeField]
    protected float interval = 5f; // Time in seconds between each tick

    private bool timerRunning = false; // Tracks if the timer is running

    public UnityEvent OnTimerStart;
    public UnityEvent OnTimerTick;

    private void Start()
    {
        if(onStart)
            StartTimer();
    }

    // Start the interval timer
    public void StartTimer()
    {
        timerRunning = true;
        OnTimerStart?.Invoke();
        StartCoroutine(IntervalTimer());
    }

    // Stop the interval timer
    public void StopTimer()
    {
        timerRunning = false;
        // Stops every coroutine on this component, not only the timer.
        StopAllCoroutines();
    }

    // Coroutine for the interval-based timer
    private IEnumerator IntervalTimer()
    {
        // The first tick fires after initialDelay and later ticks every interval, e.g. delay 1 and
        // interval 5 tick at 1, 6, 11 seconds.
        yield return new WaitForSeconds(initialDelay);
        
        // Calling StartTimer again while running starts a second loop, doubling the tick rate.
        while (timerRunning)
        {
            OnTimerTick?.Invoke(); // Trigger the event on every tick
            yield return new WaitForSeconds(interval);
        }

        timerRunning = false;
    }
}
