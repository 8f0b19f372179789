using System;
namespace NGCore.Data
{
    [Serializable]
    public class NinjaSkin : Item
    {
        public NinjaSkin()
        {
        }

        public string GetResourcePath()
        {
            return "NinjaSkins/" + ItemId;
        }
    }
}
