using System;
namespace NGCore.Data
{
    [Serializable]
    public class Chest : Item
    {
        public int MinutesToOpen;
        public bool Unlocking;
        public DateTime UnlockedTime { get; set; }
        public Chest()
        {
        }
        public Chest(int minutes, bool unlocking)
        {
            MinutesToOpen = minutes;
            this.Unlocking = unlocking;
        }
    }
}
