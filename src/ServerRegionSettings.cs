/*
 * Stores a Photon region code and returns the value to use: "auto" when the code is empty or
 * whitespace, otherwise the code trimmed and lower-cased.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/ServerRegionSettings")]
public class ServerRegionSettings : ScriptableObject
{
    [Tooltip("Photon region code (e.g. \"asia\", \"eu\", \"usw\". Leave empty for Auto).")]
    [SerializeField] private string region = "";

    public string SelectedRegion
    {
        get { return region; }
        set { region = value; }
    }

    public string RegionToUse
    {
        get
        {
            if (string.IsNullOrWhiteSpace(region))
                return "auto";

            // For example, " EU " becomes "eu".
            return region.Trim().ToLower();
        }
    }
}
