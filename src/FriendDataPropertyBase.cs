/*
 * Holds one friend's user id, request id, display name and profile sprite, and copies the name and
 * sprite into optional UI fields. Both public setters store their values first and then call
 * RefreshUI, so the widgets match the stored data after each setter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class FriendDataPropertyBase : MonoBehaviour
{
    /// <summary>
    /// Set at runtime by the list controller that instantiates this entry, not through the
    /// Inspector.
    /// </summary>
    [HideInInspector] public FriendUIDataControllerBase friendUIDataController;

    [Header("Datas")]
    [SerializeField] protected string userId;
    [SerializeField] protected string requestId;
    [SerializeField] protected string userName;
    [SerializeField] protected Sprite profileSprite;

    [Header("UI Refs")]
    [SerializeField] protected Image profileImage;
    [SerializeField] protected TMP_Text userNameText;

    public string UserID => userId;
    public string RequestId => requestId;
    public string UserName => userName;
    public Sprite ProfileSprite => profileSprite;

    public virtual void SetFriendData(string id, string requestId, string name, Sprite sprite = null)
    {
        userId = id;
        this.requestId = requestId;
        // A null or empty name falls back to a generated label, e.g. id "42" with no name is shown
        // as "Player_42".
        string displayedName = string.IsNullOrEmpty(name) ? "Player_" + id : name;

        userName = displayedName;
        profileSprite = sprite;
        RefreshUI();
    }

    public virtual void SetProfileSprite(Sprite sprite)
    {
        profileSprite = sprite;
        RefreshUI();
    }

    protected virtual void RefreshUI()
    {
        // Either UI reference may be left unassigned; each one is updated only when present.
        if (profileImage != null)
        {
            profileImage.sprite = profileSprite;
        }

        if (userNameText != null)
        {
            userNameText.text = userName;
        }
    }
}
