using System;
namespace NGCore.IAP
{
    [Serializable]
    public class IAPDefinition
    {
        public string ProductID;
        public string CurrencyType;
        public int CurrencyAmount;
        public IAPDefinition()
        {
        }
        public IAPDefinition(string productID, string currencyType, int currencyAmount)
        {
            this.ProductID = productID;
            this.CurrencyType = currencyType;
            this.CurrencyAmount = currencyAmount;
        }
    }
}
