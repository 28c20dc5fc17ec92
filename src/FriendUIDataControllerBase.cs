/*
 * Fetches a friend list of the kind chosen by a subclass and keeps it in memory. It shows the list
 * one page at a time as instantiated entry prefabs, with previous and next buttons and a row of
 * page-indicator images. Each OnEnable starts a fresh load, and the success callback resets to the
 * first page, rebuilds the indicators and redraws the page. Entries call SetActiveInfoData when
 * selected; this copies their data into a single detail entry and unlocks a CanvasGroup of action
 * buttons that Start locks. The shared loader on FriendPanelController is shown before each
 * request and given a message when the request ends.
 */
using System.Collections.Generic;
using System.Linq;
using APIModels;
using UnityEngine;
using UnityEngine.UI;

public abstract class FriendUIDataControllerBase : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private int itemsPerPage = 3;

    [Header("References")]
    [SerializeField] private Transform friendPageContent;
    [SerializeField] private GameObject friendDataPrefab;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button previousButton;
    [SerializeField] private CanvasGroup buttonControls;

    [Header("Pagination Indicators")]
    [SerializeField] private Transform pageIndicatorContent;
    [SerializeField] private GameObject pageIndicatorPrefab;

    /// <summary>
    /// Detail entry that mirrors the selected list item; SetActiveInfoData requires it to be
    /// assigned.
    /// </summary>
    [SerializeField] private FriendDataPropertyBase activeFriendDataProperty;

    /// <summary>
    /// Each subclass picks which list the server returns, e.g. incoming or outgoing requests.
    /// </summary>
    protected abstract APICall.FriendListType FriendListType { get; }

    public FriendDataPropertyBase ActiveFriendDataProperty => activeFriendDataProperty;

    /// <summary>
    /// Full unpaged result of the last successful load; each page is a slice of it.
    /// </summary>
    private readonly List<FriendsData> friendDataList = new List<FriendsData>();
    private readonly List<Image> pageIndicators = new List<Image>();

    /// <summary>
    /// Zero-based index of the page on screen.
    /// </summary>
    private int currentPageIndex;

    public void Start()
    {
        if (nextButton != null)
        {
            nextButton.onClick.AddListener(OnClickNextPage);
        }

        if (previousButton != null)
        {
            previousButton.onClick.AddListener(OnClickPreviousPage);
        }
        // Action buttons stay locked until an entry is selected.
        SetButtonControlState(false);
    }

    void OnEnable()
    {
        // Runs on every enable, so each time the panel is reopened it requests the list again.
        LoadFriends();
    }

    void OnDestroy()
    {
        if (nextButton != null)
        {
            nextButton.onClick.RemoveListener(OnClickNextPage);
        }

        if (previousButton != null)
        {
            previousButton.onClick.RemoveListener(OnClickPreviousPage);
        }
    }

    public void LoadFriends()
    {
        // The guard returns before the loader is shown, so nothing is left waiting on a callback.
        if (GlobalGameManager.Instance == null || GlobalGameManager.Instance.APICall == null)
        {
            Debug.LogError("GlobalGameManager or APICall is missing.");
            return;
        }
        
        // The loader is opened here, and both callbacks below close it out with a message.
        FriendPanelController.Instance.ToggleLoaderForeground(true);
        GlobalGameManager.Instance.APICall.GetFriends(
            FriendListType,
            response =>
            {
                // Here you can access the typed response and handle it as needed
                friendDataList.Clear();

                // Check if response and Data are not null
                if (response != null && response.Data != null)
                {
                    // A null response or null Data leaves the list empty, which renders no entries
                    // and no indicators.
                    friendDataList.AddRange(response.Data);
                }

                // Reset to the first page because the old index may be beyond the new list;
                // indicators are rebuilt before the redraw so both see the new page count.
                currentPageIndex = 0;
                RebuildPaginationIndicators();
                RefreshCurrentPage();
                FriendPanelController.Instance.ToggleLoaderForeground(false, response?.Message ?? "");
            },
            error =>
            {
                // On error the previous list and page stay on screen unchanged.
                Debug.LogError($"{FriendListType} Load Error: {error}");
                FriendPanelController.Instance.ToggleLoaderForeground(false, error ?? "");
            }
        );
        Debug.Log("Call Load Friends");
    }

    void RefreshCurrentPage()
    {
        ClearCurrentPage();

        // With 3 per page and 7 friends, page 2 starts at 6 and ends at min(9, 7) = 7, so it shows
        // only index 6.
        int startIndex = currentPageIndex * itemsPerPage;
        int endIndex = Mathf.Min(startIndex + itemsPerPage, friendDataList.Count);

        for (int i = startIndex; i < endIndex; i++)
        {
            FriendsData friendData = friendDataList[i];

            // Destroy in ClearCurrentPage is deferred to the end of the frame, so the old entries
            // still exist alongside these new ones during this frame.
            GameObject newFriendPage = Instantiate(friendDataPrefab, friendPageContent);
            FriendDataPropertyBase friendProperty = newFriendPage.GetComponent<FriendDataPropertyBase>();
            friendProperty.friendUIDataController = this;

            if (friendProperty == null)
            {
                Debug.LogError("FriendDataPrefab is missing FriendDataProperty component.");
                continue;
            }

            // The sprite starts as null; a picture, if any, is set when its download completes.
            friendProperty.SetFriendData(friendData.UserId, friendData.RequestId, friendData.Profile.UserName, null);

            if (!string.IsNullOrWhiteSpace(friendData.Profile.ProfilePicture))
            {
                // The download runs as a coroutine on this controller, so it stops if this object
                // is deactivated or destroyed.
                StartCoroutine(GlobalGameManager.Instance.APICall.LoadSpriteFromUrl(
                    friendData.Profile.ProfilePicture,
                    sprite =>
                    {
                        // The entry may be destroyed by a page change before the sprite arrives;
                        // Unity's overloaded null check skips destroyed objects.
                        if (friendProperty != null)
                        {
                            friendProperty.SetProfileSprite(sprite);
                        }
                    },
                    error =>
                    {
                        Debug.LogError("Failed to load friend profile picture: " + error);
                    }
                ));
            }
        }

        UpdatePaginationButtons();
        UpdatePaginationIndicators();
    }

    void ClearCurrentPage()
    {
        // Removes every entry of the current page before the next one is built.
        for (int i = friendPageContent.childCount - 1; i >= 0; i--)
        {
            Destroy(friendPageContent.GetChild(i).gameObject);
        }
    }

    void OnClickNextPage()
    {
        // Next stops at the last page, and previous stops at page 0, so the index stays in range.
        if (currentPageIndex < GetMaxPageIndex())
        {
            currentPageIndex++;
            RefreshCurrentPage();
        }
    }

    void OnClickPreviousPage()
    {
        if (currentPageIndex > 0)
        {
            currentPageIndex--;
            RefreshCurrentPage();
        }
    }

    int GetMaxPageIndex()
    {
        // An empty list still reports page 0, so the index stays valid.
        if (friendDataList.Count == 0)
        {
            return 0;
        }

        // E.g. 7 friends at 3 per page gives ceil(7 / 3.0) = 3 pages and a max index of 2; the
        // float division keeps the fractional page.
        return Mathf.CeilToInt(friendDataList.Count / (float)itemsPerPage) - 1;
    }

    int GetPageCount()
    {
        if (friendDataList.Count == 0)
        {
            return 0;
        }

        return Mathf.CeilToInt(friendDataList.Count / (float)itemsPerPage);
    }

    void UpdatePaginationButtons()
    {
        if (previousButton != null)
        {
            previousButton.interactable = currentPageIndex > 0;
        }

        if (nextButton != null)
        {
            // On an empty list the max index is 0, so both buttons end up disabled.
            nextButton.interactable = currentPageIndex < GetMaxPageIndex();
        }
    }

    void RebuildPaginationIndicators()
    {
        ClearPaginationIndicators();
        // The cached Image list is cleared separately; destroying the objects does not remove them
        // from it.
        pageIndicators.Clear();

        int pageCount = GetPageCount();

        for (int i = 0; i < pageCount; i++)
        {
            GameObject indicatorObject = Instantiate(pageIndicatorPrefab, pageIndicatorContent);
            Image indicatorImage = indicatorObject.GetComponent<Image>();

            // Only indicators that have an Image are tracked and recolored.
            if (indicatorImage != null)
            {
                pageIndicators.Add(indicatorImage);
            }
        }

        UpdatePaginationIndicators();
    }

    void ClearPaginationIndicators()
    {
        if (pageIndicatorContent == null)
        {
            return;
        }

        for (int i = pageIndicatorContent.childCount - 1; i >= 0; i--)
        {
            Destroy(pageIndicatorContent.GetChild(i).gameObject);
        }
    }

    void UpdatePaginationIndicators()
    {
        for (int i = 0; i < pageIndicators.Count; i++)
        {
            // Entries whose objects were destroyed compare as null and are skipped.
            if (pageIndicators[i] == null)
            {
                continue;
            }

            // The current page is opaque white; every other page is white at 35% alpha.
            pageIndicators[i].color = i == currentPageIndex ? Color.white : new Color(1f, 1f, 1f, 0.35f);
        }
    }

    public void SetActiveInfoData(FriendDataPropertyBase infoData)
    {
        // Copies the values, including the already loaded sprite, instead of keeping the list
        // item, which is destroyed on the next page change.
        activeFriendDataProperty.SetFriendData(infoData.UserID, infoData.RequestId, infoData.UserName, infoData.ProfileSprite);

        // Only a DisplayFriendDataProperty has panels to reveal; other detail types just receive
        // the data.
        DisplayFriendDataProperty displayFriendDataProperty = activeFriendDataProperty as DisplayFriendDataProperty;

        if (displayFriendDataProperty != null)
        {
            displayFriendDataProperty.ChangeState(true);
        }

        SetButtonControlState(true);
    }

    public void SetButtonControlState(bool state)
    {
        // Both flags change together, so while locked the buttons neither react to clicks nor
        // catch raycasts.
        buttonControls.interactable = state;
        buttonControls.blocksRaycasts = state;
    }
}
