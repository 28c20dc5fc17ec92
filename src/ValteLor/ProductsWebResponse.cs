/*
 * Serializable shapes of a paged product listing: the response carries product records plus total,
 * page and limit. Each product nests a virtual key record whose location fields the detail view
 * shows as city and country.
 */
using System;
using System.Collections.Generic;

namespace ValteLor
{
    [Serializable]
    public class ProductsWebResponse
    {
        /// <summary>
        /// Passed straight to the product list panel as its items.
        /// </summary>
        public List<ProductData> data;
        public int total;
        public int page;
        public int limit;
    }
    
    /// <summary>
    /// Only some fields are read by the views shown here, such as name, brand, imageUrl and
    /// weblink.
    /// </summary>
    [Serializable]
    public class ProductData
    {
        public string id;
        public string virtualKeyId;
        public string status;
        public string productName;
        public string description;
        public string brand;
        public string itemType;
        public string wearType;
        public string material;
        public string color;
        /// <summary>
        /// Printed with the N format next to priceCurrency in the detail view.
        /// </summary>
        public float priceAmount;
        public string priceCurrency;
        public int priceDecimal;
        public int quantity;
        public int itemsSold;
        public string size;
        public string style;
        public bool isPlaceable;
        public bool isWearable;
        public string fileLink;
        public bool is3dCreationRequested;
        public string createdAt;
        public string updatedAt;
        public VirtualKey virtualKey;
        /// <summary>
        /// A URL containing ".webp" anywhere is downloaded through the WebP loader.
        /// </summary>
        public string imageUrl;
        public string weblink;
    }
    
    [Serializable]
    public class VirtualKey
    {
        public string id;
        public string status;
        public string isometricViewId;
        public string name;
        public string details;
        public float priceAmount;
        public string priceCurrency;
        public int priceDecimal;
        public int tier;
        public int rentDurationInMonths;
        public int dimensionWidth;
        public int dimensionLength;
        /// <summary>
        /// Nullable, so a missing position stays null instead of becoming 0.
        /// </summary>
        public float? coordinatesX;
        public float? coordinatesY;
        public int capacityVisitor;
        public int capacityItem;
        public string locationCountry;
        public string locationAddress;
        public string owner;
        public string leaseUntil;
        public int productCount;
        public string createdAt;
        public string updatedAt;
        public string imageUrl;
    }

}
