/*
 * Button for one wardrobe category. Setup stores the CategoryItem and shows its enum name and
 * icon. SetSelected dims or brightens the toggle graphic and, when selected, asks
 * CameraOffsetController to move to that category's points.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CategoryButtonUI : MonoBehaviour
{
    [SerializeField] private GameObject toggleGraphics;
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private Image icon;

    [SerializeField] private Button button;
    public Button Button => button;

    public CategoryItem Data { get; private set; }

    public void Setup(CategoryItem data)
    {
        Data = data;

        if (label)
        {
            label.text = data.category.ToString();
        }

        if (icon)
        {
            icon.sprite = data.IconSprite;
        }
    }

    public void SetSelected(bool isSelected)
    {
        // toggleGraphics must be assigned; only the Image on it is faded, and unselected buttons
        // keep alpha 0.2 rather than disappearing.
        var graphic = toggleGraphics.GetComponent<Image>();

        if (graphic != null)
        {
            var color = graphic.color;
            color.a = isSelected ? 1f : 0.2f;
            graphic.color = color;
        }

        // Camera offset tracking: only the selected category moves the camera.
        if (isSelected)
            CameraOffsetController.Instance?.MoveToPoints(Data.category);
    }
}
