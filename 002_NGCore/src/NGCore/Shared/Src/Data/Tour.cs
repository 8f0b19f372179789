using System;
namespace NGCore.Data
{
    [Serializable]
    public class Tour : Item
    {
        public string TourNumber;
        public string Colour;
        public int Level;

        public Tour() { }

        public Tour(string number, string colour, string level)
        {
            TourNumber = number;
            Colour = colour;
            Level = int.Parse(level);
        }
    }
}
