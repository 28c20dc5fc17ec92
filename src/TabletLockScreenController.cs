/*
 * Fills a tablet lock screen with the region from ServerRegionSettings and the current UTC day,
 * 12-hour time and date.
 */
using TMPro;
using UnityEngine;

public class TabletLockScreenController : MonoBehaviour
{
    [Header("DATA")]
    public ServerRegionSettings serverRegionSettings;


    [SerializeField]
    TextMeshProUGUI dayText, timeText, dateText, serverRegionText;

    void Start(){
        Initialize();
    }

    public void Initialize()
    {
        serverRegionText.text = "Server Region: " + serverRegionSettings.RegionToUse;

        var now = System.DateTime.UtcNow;
        dayText.text = $"{now.DayOfWeek}";
        // At 14:05 UTC this gives "02:05" followed by the AM/PM designator, such as PM, drawn at
        // size 50.
        timeText.text = $"{now:hh:mm}<size=50>{now:tt}</size>";
        dateText.text = $"{now:MM/dd/yyyy}";
    }
}
