/*
 * Singleton panel showing one product's details: Show opens it and binds the product to its item
 * view with a click handler that opens the product's web link, and Hide runs the caller's callback
 * before closing.
 */
using System;
using UnityEngine;

namespace ValteLor
{
    public class ProductDetails_Panel : UIController<ProductDetails_Panel.State>
    {
        /// <summary>
        /// Flag values are Hidden 0, Visible 1 and Initializing 2, so Visible and Initializing can
        /// be combined.
        /// </summary>
        [Flags]
        public enum State
        {
            Hidden = 0,
            Visible = 1 << 0,
            Initializing = 1 << 1
        }
        
        public static ProductDetails_Panel Instance { get; private set; }

        protected override State VisisibleState => State.Visible;
        protected override State HiddenState => State.Hidden;
        protected override State InitializeState => State.Initializing;
        
        [SerializeField] private ProductDetailsItemViewSelectableIcon itemViewSelectableIcon;
        
        private Action onHide;
        
        private void Awake()
        {
            SetInstance();
        }

        public void SetInstance()
        {
            Instance = this;
        }

        public void Show(ProductData product, Action onHide = null)
        {
            Show();
            
            itemViewSelectableIcon.InitializeAsync(product, () =>
            {
                // Subscribed inside the defaults callback because the view clears its click
                // subscribers just before running it; if the same product is shown again,
                // initialization is skipped and the earlier subscription stays.
                itemViewSelectableIcon.OnClickEvent += ItemViewSelectableIconOnOnClickEvent;
            });
            
            this.onHide = onHide;
        }

        public override void Hide()
        {
            onHide?.Invoke();
            base.Hide();
        }

        private void ItemViewSelectableIconOnOnClickEvent(ItemViewSelectable<ProductData> item)
        {
            Application.OpenURL(item.Data.weblink);
        }
    }
}
