/*
 * Calls UpdatableData.ExecuteRefreshRequest every refreshInterval seconds from a coroutine that
 * runs while the component is enabled. The first call comes one interval after enabling.
 */
using System.Collections;
using UnityEngine;

namespace ValteLor
{
    public class UpdatableDataManager : MonoBehaviour
    {
        [Tooltip("Time interval (in seconds) between automatic refresh requests.")]
        [SerializeField] float refreshInterval = 0.5f;

        Coroutine refreshRoutine;

        void OnEnable()
        {
            StartRefreshing();
        }

        void OnDisable()
        {
            StopRefreshing();
        }

        public void StartRefreshing()
        {
            // The null check keeps repeated calls from starting a second loop.
            if (refreshRoutine == null)
                refreshRoutine = StartCoroutine(RefreshLoop());
        }

        public void StopRefreshing()
        {
            if (refreshRoutine != null)
            {
                StopCoroutine(refreshRoutine);
                refreshRoutine = null;
            }
        }

        IEnumerator RefreshLoop()
        {
            // The interval is read once here, so later changes apply only after a restart.
            // WaitForSeconds uses scaled time, so a time scale of zero pauses refreshes.
            var wait = new WaitForSeconds(refreshInterval);

            while (true)
            {
                yield return wait;
                UpdatableData.ExecuteRefreshRequest();
            }
        }
    }
}
