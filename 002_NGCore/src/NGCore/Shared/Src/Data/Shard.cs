using System;
namespace NGCore.Data
{
    [Serializable]
    public class Shard : Item
    {
        public ShardTypes ShardType;
        public string ShardItemID;

        public Shard()
        {
        }
        public Shard(ShardTypes type, string id)
        {
            ShardType = type;
            ShardItemID = id;
        }
    }
}
