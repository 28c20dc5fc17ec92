/*
 * Singleton panel that lists products from a web query: showing it stores the query, and
 * initialization fetches products and builds the list, or shows a notice on failure. Picking an
 * item hides this panel and opens the detail panel for that product.
 */
using System;
using System.Threading.Tasks;
using API;
using UnityEngine;

namespace ValteLor
{
    public class Products_Panel : ListUIController<ProductItemViewSelectableIcon, ProductData>
    {
        public static Products_Panel Instance { get; private set; }
        
        public ProductsWebQuery query;
        
        private void Awake()
        {
            SetInstance();
        }

        public void SetInstance()
        {
            Instance = this;
        }

        public override void Show()
        {
            // Showing without arguments clears the stored query.
            Show(null);
        }
        
        public void ShowCachedQuery()
        {
            // Re-shows using the query kept from the last Show call.
            Show(query);
        }

        public void Show(ProductsWebQuery query)
        {
            this.query = query;
            base.Show();
        }

        protected override async Task Initialize()
        {
            CurrentState.Value = State.Initializing;

            APIHelper.GetProducts(result =>
            {
                if (result.isSuccessful)
                {
                    Initialize(result.data.data, OnItemSelect);
                }
                else
                {
                    MessageBoxPopup.Show(result.message, "Notice");
                }
            }, query, message => MessageBoxPopup.Show(message, "Notice"), null);

            // Returns before the request finishes; the list is filled later when the callback
            // runs.
            await Task.CompletedTask;
            return;
            
            void OnItemSelect(ProductItemViewSelectableIcon item)
            {
                Hide();
                
                ProductDetails_Panel.Instance.Show(item.Data);
            }
        }
    }
}
