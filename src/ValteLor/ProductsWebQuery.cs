/*
 * Product search parameters, defaulting to page 1 with 10 results.
 */
using System;

namespace ValteLor
{
    [Serializable]
    public class ProductsWebQuery
    {
        public string brand;
        public int page = 1;
        public int limit = 10;
    }
}
