/*
 * One wardrobe item asset: an int ID, a display name, a category, an avatar sprite shown by
 * ItemButtonUI, a prefab, and optional texture and hex color data. All of these are exposed
 * read-only.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WardrobeItem", menuName = "ScriptableObjects/WardrobeItem", order = 1)]
public class WardrobeItem : ScriptableObject
{
    [SerializeField] private int itemID;
    [SerializeField] private string itemName;

    [SerializeField] private WardrobeCategory categoryName;

    [SerializeField] private Sprite itemAvatar;
    [SerializeField] private GameObject itemPrefab;

    public int ItemID => itemID;
    public string ItemName => itemName;
    public WardrobeCategory CategoryName => categoryName;
    public Sprite ItemAvatar => itemAvatar;
    public GameObject ItemPrefab => itemPrefab;

    /// <summary>
    /// CategoryName uses this nested enum, not CategoryItem.WardrobeCategory; for example, this
    /// enum has Hat where that one has HeadWear.
    /// </summary>
    public enum WardrobeCategory
    {
        SkinColor,
        Eyes,
        Hair,
        Top,
        Bottom,
        Shoes,
        Hat,
        Accessory,
    }

    [Header("Material / Color Data")]
    [SerializeField] private Sprite baseMapTexture;
    /// <summary>
    /// Defaults to white and is stored as text; nothing in this class parses it.
    /// </summary>
    [SerializeField] private string hexColor = "#FFFFFF";

    public Sprite BaseMapTexture => baseMapTexture;
    public string HexColor => hexColor;
}
