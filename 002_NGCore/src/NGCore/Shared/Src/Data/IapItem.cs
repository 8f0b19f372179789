using System;

namespace NGCore.Data
{
    [Serializable]
    public class IapItem : Item
    {
    }
}
