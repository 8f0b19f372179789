using System;
using System.Collections.Generic;
namespace NGCore.Data
{
    [Serializable]
    public class Item
    {
        public string ItemId;             // Catalog ID
        public string ItemClass;        // The Catalog.     
        public string DisplayName;      // The display name of this item on PlayFab. 
        public string Description;      // A string holding a basic description for displaying in the UI
        public IList<Cost> CurrencyPrices;  // The currency type and cost of this item        
    }
}
