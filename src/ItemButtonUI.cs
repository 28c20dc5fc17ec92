/*
 * Button for one wardrobe item: Setup shows the item's avatar and name and rewires the click so
 * that pressing it passes the item to AppearanceController.ApplyItem. SetSelected fully shows or
 * hides the toggle graphic.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemButtonUI : MonoBehaviour
{
    [SerializeField] private Image avatarImg;
    [SerializeField] private TextMeshProUGUI itemName;
    [SerializeField] private GameObject toggleGraphics;

    [SerializeField] private Button button;
    public Button Button => button;

    public WardrobeItem Data { get; private set; }

    public void Setup(WardrobeItem data)
    {
        Data = data;
        avatarImg.sprite = data.ItemAvatar;
        itemName.text = data.ItemName;

        // Clearing first keeps a reused button from also applying an earlier item, and removes any
        // listeners set in the Inspector.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (Data == null || AppearanceController.Instance == null) return;

        AppearanceController.Instance.ApplyItem(Data);

        Debug.Log($" Item Applied {Data.ItemID}");
    }

    public void SetSelected(bool isSelected)
    {
        if (toggleGraphics == null) return;

        var graphic = toggleGraphics.GetComponent<Image>();
        if (graphic == null) return;

        var color = graphic.color;
        // Unselected alpha is 0 here, unlike the 0.2 used by category buttons.
        color.a = isSelected ? 1f : 0f;
        graphic.color = color;
    }
}
