/*
 * Groups products under a numeric id. The list starts empty and stays writable so products can be
 * added.
 */
using System.Collections.Generic;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataCategory
    {
        public readonly float categoryId;
        public List<CPDataProduct> categoryProducts;

        public CPDataCategory(float categoryId)
        {
            this.categoryId = categoryId;
            categoryProducts = new List<CPDataProduct>();
        }
    }
}
