namespace NGCore.Data
{
    public enum ClubType
    {
        Driver,
        Iron,
        Wedge,
        Putter,
        NinjaIron,
        Wood
    }
    public enum CurrencyType
    {
        None,
        Gold,
        Gems,
        RealMoney
    }
    public static class ItemClass
    {
        public const string GolfClub = "GolfClub";
        public const string Tour = "Tour";
        public const string CurrencyBundle = "CurrencyBundle";
        public const string Chest = "Chest";
        public const string NinjaSkin = "NinjaSkin";
        public const string Weapon = "Weapon";
        public const string IAP = "IAP";
        public const string Shard = "Shard";
    }

    public enum ShardTypes
    {
        GolfClub,
        Skin,
        Weapon
    }
}
