using System;
namespace NGCore.Data
{
    [Serializable]
    public class GolfClub : Item
    {
        public float Power;
        public float Accuracy;
        public float Focus;
        public float TopSpin;
        public float BackSpin;
        public int Level;
        public ClubType ClubType;
        public int SpecialProperty;
        public float SpecialValue;

        public GolfClub() { }

        public GolfClub(string name, ClubType type, float power, float acc, float top, float back, float foc, int sp, float sv)
        {
            this.DisplayName = name;
            ClubType = type;
            Power = power;
            Accuracy = acc;
            Focus = foc;
            TopSpin = top;
            BackSpin = back;
            Level = 1;
            SpecialProperty = sp;
            SpecialValue = sv;
        }
    }
}
