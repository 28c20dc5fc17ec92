/*
 * Keeps the local player's identity, contact and appearance state in a shared asset. Login code
 * fills the wallet and user ids, name, picture, email and a random special key through setters.
 * The nested PlayerAppearance and AvatarVisuals hold height, gender and one item id per wardrobe
 * category. OnEnable blanks the ids, name and picture each time the asset is enabled, while email
 * and special key keep their values.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerProperty", menuName = "ScriptableObjects/PlayerProperty", order = 1)]
public class PlayerProperty : ScriptableObject
{
    [Header("Properties")]
    [SerializeField] private string walledID = "";
    [SerializeField] private string userID = "";
    [SerializeField] private string playerName = "DefaultName";
    [SerializeField] private string playerEmail = "email";
    [SerializeField] private string profilePictureUrl;
    [SerializeField] private Sprite profilePictureSpr;
    [SerializeField] private string specialKey = "";

    public PlayerAppearance playerAppearance;
    public AvatarVisuals avatarVisuals;

    public string WalledID => walledID;
    public string UserID => userID;
    public string PlayerName => playerName;
    public string PlayerEmail => playerEmail;
    public string ProfilePictureUrl => profilePictureUrl;
    public Sprite ProfilePictureSpr => profilePictureSpr;
    public string SpecialKey => specialKey;

    /// <summary>
    /// Clearing here means a newly enabled asset starts with empty ids and name instead of those
    /// left in it earlier.
    /// </summary>
    private void OnEnable()
    {
        walledID = string.Empty;
        userID = string.Empty;
        playerName = string.Empty;
        profilePictureUrl = string.Empty;
        profilePictureSpr = null;
    }

    public void SetWalletID(string _walletID)
    {
        walledID = _walletID;
    }

    public void SetGameUserID(string _userID)
    {
        userID = _userID;
    }

    /// <summary>
    /// A blank or whitespace name falls back to the user id: with userID "42" the result is
    /// "Player_42". SetGameUserID must run first, or the name is just "Player_".
    /// </summary>
    public void SetPlayerName(string value)
    {
        bool isEmptyString = string.IsNullOrWhiteSpace(value);
        playerName = isEmptyString ? "Player_" + userID : value;
    }

    public void SetPlayerPFP(Sprite value, string urlValue)
    {
        profilePictureSpr = value;
        profilePictureUrl = urlValue;
    }

    /// <summary>
    /// Only height is forwarded; gender is set directly on playerAppearance.
    /// </summary>
    public void SetPlayerAppearance(float value)
    {
        playerAppearance.SetPlayerHeight(value);
    }

    /// <summary>
    /// Each call replaces the previous key with a new one.
    /// </summary>
    public void SetSpecialKey()
    {
        specialKey = GenerateRandomKey(6);
        Debug.Log("Special Key generated.");
    }

    /// <summary>
    /// Builds exactly length digits, each from 0 to 9.
    /// </summary>
    private string GenerateRandomKey(int length)
    {
        string key = "";
        for (int i = 0; i < length; i++)
        {
            // GetInt32's upper bound is exclusive, so each draw is 0 to 9 from a cryptographic
            // generator. The digits are kept as text, so leading zeros survive, as in "047193".
            key += System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 10).ToString();
        }
        return key;
    }

    public void SetPlayerEmail(string email)
    {
        playerEmail = email;
    }

    public string SplitString(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        int firstAtSymbolIndex = s.IndexOf('@');

        if (firstAtSymbolIndex >= 0)
        {
            return s.Substring(0, firstAtSymbolIndex);
        }

        return s;
    }
}

[Serializable]
public class PlayerAppearance
{
    public enum Gender
    {
        male,
        female
    }

    [SerializeField] private float playerHeight;
    public Gender gender = Gender.male;

    public float PlayerHeight => playerHeight;

    public void SetPlayerHeight(float value)
    {
        playerHeight = value;
    }
}

/// <summary>
/// Stores one item id per wardrobe category; fields that were never set read as 0.
/// </summary>
[Serializable]
public class AvatarVisuals
{
    [SerializeField] private int skinColor;
    [SerializeField] private int hairStyle;
    [SerializeField] private int eyeColor;
    [SerializeField] private int topWear;
    [SerializeField] private int bottomWear;
    [SerializeField] private int headWear;
    [SerializeField] private int shoes;
    [SerializeField] private int accessories;

    public int SkinColor => skinColor;
    public int HairStyle => hairStyle;
    public int EyeColor => eyeColor;
    public int TopWear => topWear;
    public int BottomWear => bottomWear;
    public int HeadWear => headWear;
    public int Shoes => shoes;
    public int Accessories => accessories;

    /// <summary>
    /// A category without a matching case changes nothing.
    /// </summary>
    public void SetVisualByCategory(CategoryItem.WardrobeCategory category, int itemID)
    {
        switch (category)
        {
            case CategoryItem.WardrobeCategory.SkinColor:
                skinColor = itemID;
                break;

            case CategoryItem.WardrobeCategory.HairStyle:
                hairStyle = itemID;
                break;

            case CategoryItem.WardrobeCategory.EyeColor:
                eyeColor = itemID;
                break;

            case CategoryItem.WardrobeCategory.TopWear:
                topWear = itemID;
                break;

            case CategoryItem.WardrobeCategory.BottomWear:
                bottomWear = itemID;
                break;

            case CategoryItem.WardrobeCategory.HeadWear:
                headWear = itemID;
                break;

            case CategoryItem.WardrobeCategory.Shoes:
                shoes = itemID;
                break;

            case CategoryItem.WardrobeCategory.Accessories:
                accessories = itemID;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Unhandled categories return -1, which is distinct from the default id 0.
    /// </summary>
    public int GetVisualByCategory(CategoryItem.WardrobeCategory category)
    {
        return category switch
        {
            CategoryItem.WardrobeCategory.SkinColor => skinColor,
            CategoryItem.WardrobeCategory.HairStyle => hairStyle,
            CategoryItem.WardrobeCategory.EyeColor => eyeColor,
            CategoryItem.WardrobeCategory.TopWear => topWear,
            CategoryItem.WardrobeCategory.BottomWear => bottomWear,
            CategoryItem.WardrobeCategory.HeadWear => headWear,
            CategoryItem.WardrobeCategory.Shoes => shoes,
            CategoryItem.WardrobeCategory.Accessories => accessories,
            _ => -1,
        };
    }
}
