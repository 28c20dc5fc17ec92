/*
 * Detail view for one product: fills text fields, a color swatch and the price from the product
 * data, rebuilds layouts so the text fits, then downloads the product image and swaps it in when
 * it arrives. Pointer clicks on this view are ignored.
 */
using System;
using API;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValteLor
{
    public class ProductDetailsItemViewSelectableIcon : ItemViewSelectableIcon<ProductData>
    {
        [SerializeField] private Sprite defaultIcon;

        [SerializeField] private TextMeshProUGUI city;
        [SerializeField] private TextMeshProUGUI country;
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private TextMeshProUGUI soldBy;
        [SerializeField] private TextMeshProUGUI brand;
        [SerializeField] private TextMeshProUGUI color;
        [SerializeField] private Image colorPalette;
        [SerializeField] private TextMeshProUGUI type;
        [SerializeField] private TextMeshProUGUI wearType;
        [SerializeField] private TextMeshProUGUI material;
        [SerializeField] private TextMeshProUGUI size;
        [SerializeField] private TextMeshProUGUI syle;
        [SerializeField] private TextMeshProUGUI wearable;
        [SerializeField] private TextMeshProUGUI placeable;
        [SerializeField] private TextMeshProUGUI priceDefault;

        [SerializeField] private RectTransform[] contentRects;
        
        private Sprite icon;
        
        /// <summary>
        /// Falls back to the default sprite until a download stores one.
        /// </summary>
        protected override Sprite Icon => icon ?? defaultIcon;
        protected override string ItemName => Data.productName;

        protected override void SetupVisuals()
        {
            base.SetupVisuals();
            
            // Replaces the icon the base just set, so the default shows while the download runs.
            image.sprite = defaultIcon;

            city.text = Data.virtualKey.locationAddress;
            country.text = Data.virtualKey.locationCountry;
            description.text = Data.description;
            soldBy.text = "Sold By: <b>Sample Boutique</b>";
            color.text = "Color: <b>" + Data.color + "</b>";
            // Accepts color names and hex such as "#FF0000"; anything it cannot parse leaves the
            // swatch white.
            colorPalette.color = ColorUtility.TryParseHtmlString(Data.color, out var c) ? c : Color.white;
            brand.text = "Brand: <b>" + Data.brand + "</b>";
            type.text = "Type: <b>" + Data.itemType + "</b>";
            wearType.text = "Wear Type: <b>" + Data.wearType + "</b>";
            material.text = "Tier: <b>" + Data.material + "</b>";
            size.text = "Size: <b>#" + Data.size + "</b>";
            wearable.text = "Wearable: <b>" + (Data.isWearable ? "Yes" : "No") + "</b>";
            placeable.text = "Placeable: <b>" + (Data.isPlaceable ? "Yes" : "No") + "</b>";
            // N gives group separators and two decimals, so 1234.5 with currency USD reads
            // "1,234.50 USD" under an English culture.
            priceDefault.text = $"{Data.priceAmount:N} {Data.priceCurrency}";

            void SetImage(Sprite sprite)
            {
                icon = sprite;
                image.sprite = sprite;
            }
            
            // Text sizes changed above, so layouts are rebuilt now rather than at the next canvas
            // pass.
            RefreshUI();

            // WebP needs its own loader; any URL containing ".webp" anywhere goes that way. An earlier
            // item's download is stopped so it cannot overwrite this one's image.
            StopAllCoroutines();
            StartCoroutine(Data.imageUrl.Contains(".webp")
                ? APIHelper.GetWebpImage(Data.imageUrl, SetImage, null)
                : APIHelper.GetImage(Data.imageUrl, SetImage, null));
        }

        /// <summary>
        /// Empty, so pointer clicks neither select the item nor raise its click event; OnClick can
        /// still be called directly.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
        }

        public void RefreshUI()
        {
            // Forces pending canvas updates so the rebuilt layouts measure the current text.
            Canvas.ForceUpdateCanvases();
            
            foreach (var rect in contentRects)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }
        }
    }
}
