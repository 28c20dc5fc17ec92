using API;
using TMPro;
using UnityEngine;

namespace ValteLor
{
    public class ProductItemViewSelectableIcon : ItemViewSelectableIcon<ProductData>
    {
        [SerializeField] private Sprite defaultIcon;
        
        [SerializeField] protected TextMeshProUGUI brand;
        
        private Sprite icon;
        
        protected override Sprite Icon => icon ?? defaultIcon;
        protected override string ItemName => Data.productName;

        protected override State OnEvaluateStateSet(State state)
        {
            // Selecting is only allowed from Normal. Any other state, including Selected, falls
            // back to Normal, so a second click deselects. OnEvaluateStateSetEvent handlers are
            // not consulted.
            if (state == State.Selected)
            {
                if (CurrentState != State.Normal)
                    return State.Normal;
            }

            return state;
        }

        protected override void SetupVisuals()
        {
            // The download starts first, and base then shows the current Icon until SetImage
            // replaces it. An earlier item's download is stopped so it cannot overwrite this image.
            StopAllCoroutines();
            StartCoroutine(Data.imageUrl.Contains(".webp")
                ? APIHelper.GetWebpImage(Data.imageUrl, SetImage, null)
                : APIHelper.GetImage(Data.imageUrl, SetImage, null));
            
            brand.text = Data.brand;
            
            base.SetupVisuals();
            
            
            void SetImage(Sprite sprite)
            {
                icon = sprite;
                image.sprite = sprite;
            }
        }
    }
}
