using System;
namespace NGCore.Data
{
    [Serializable]
    public class Cost
    {
        public CurrencyType Currency;
        public int Amount;
        public Cost()
        {
        }
    }
}
