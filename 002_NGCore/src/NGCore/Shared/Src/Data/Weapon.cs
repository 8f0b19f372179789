using System;
namespace NGCore.Data
{
    [Serializable]
    public class Weapon : Item
    {
        public float Damage;
        public float Health;
        public float Speed;
        public int SpecialProperty;
        public float SpValue;
    }
}
