/*
 * Wardrobe layout asset: a list of categories, each holding a category value, an icon and its
 * WardrobeItem assets. CategoryButtonUI shows a category's enum name and icon.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WardrobeData", menuName = "ScriptableObjects/WardrobeData", order = 1)]
public class WardrobeData : ScriptableObject
{
    [Header("Selections")]
    [SerializeField] private List<CategoryItem> categories;
    public List<CategoryItem> Categories => categories;
}

[System.Serializable]
public class CategoryItem
{
    public WardrobeCategory category;
    [SerializeField] private Sprite iconSprite;

    [SerializeField] private List<WardrobeItem> items;

    public Sprite IconSprite => iconSprite;
    public List<WardrobeItem> Items => items;

    /// <summary>
    /// A separate type from WardrobeItem.WardrobeCategory, with different members.
    /// </summary>
    public enum WardrobeCategory
    {
        SkinColor,
        HairStyle,
        EyeColor,
        TopWear,
        BottomWear,
        HeadWear,
        Shoes,
        Accessories
    }
}
