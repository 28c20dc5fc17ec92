using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DynamicBrandingData", menuName = "ScriptableObjects/Branding Data")]
public class DynamicBrandingData : ScriptableObject
{
    /// <summary>
    /// Edited in the inspector; duplicates keep the first entry and log the rest.
    /// </summary>
    [SerializeField] private List<BrandData> brandData = new List<BrandData>();

    private Dictionary<Brand, BrandData> _lookup;

    /// <summary>
    /// The lookup is not serialized, so it is rebuilt each time the asset loads.
    /// </summary>
    private void OnEnable()
    {
        BuildLookup();
    }

    /// <summary>
    /// Builds the internal dictionary for quick lookups.
    /// </summary>
    private void BuildLookup()
    {
        _lookup = new Dictionary<Brand, BrandData>();

        foreach (var entry in brandData)
        {
            if (!_lookup.TryAdd(entry.brand, entry))
            {
                Debug.LogWarning($"[DynamicBrandingData] Duplicate entry for brand: {entry.brand}");
            }
        }
    }

    /// <summary>
    /// Tries to retrieve BrandData for a given Brand enum value.
    /// </summary>
    /// <param name="brand">The brand to find.</param>
    /// <param name="data">Output data if found.</param>
    /// <returns>True if the data was found; otherwise false.</returns>
    public bool TryGetBrandData(Brand brand, out BrandData data)
    {
        // Covers calls made before OnEnable has run on this asset.
        if (_lookup == null)
        {
            BuildLookup();
        }

        // Changes to brandData after the lookup is built are not seen here.
        return _lookup.TryGetValue(brand, out data);
    }

    /// <summary>
    /// Returns the BrandData for a given Brand; logs a warning if not found.
    /// </summary>
    /// <param name="brand">The brand to look up.</param>
    /// <returns>The corresponding BrandData or default if not found.</returns>
    public BrandData GetBrandData(Brand brand)
    {
        if (TryGetBrandData(brand, out var data))
        {
            return data;
        }

        // If Default is also missing, the caller gets the default value of BrandData with no
        // second warning.
        Debug.LogWarning($"[DynamicBrandingData] No entry found for brand: {brand}. Returning Default.");
        TryGetBrandData(Brand.Default, out data);
        return data;
    }
}
