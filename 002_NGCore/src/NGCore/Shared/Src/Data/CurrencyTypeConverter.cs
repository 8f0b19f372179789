namespace NGCore.Data
{
    public static class CurrencyTypeConverter
    {
        public static CurrencyType FromString(string currencyString)
        {
            if (currencyString.Equals("RM", System.StringComparison.OrdinalIgnoreCase))
                return CurrencyType.RealMoney;
            else if (currencyString.Equals("GC", System.StringComparison.OrdinalIgnoreCase))
                return CurrencyType.Gold;
            else if (currencyString.Equals("NG", System.StringComparison.OrdinalIgnoreCase))
                return CurrencyType.Gems;
            return CurrencyType.None;
        }

        public static string FromCurrencyType(this CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.Gems:
                    return "NG";
                case CurrencyType.Gold:
                    return "GC";
                case CurrencyType.RealMoney:
                    return "RM";
                default:
                    return "";
            }
        }
    }
}
