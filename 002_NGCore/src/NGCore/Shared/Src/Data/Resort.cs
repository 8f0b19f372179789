using System;
using System.Collections.Generic;
namespace NGCore.Data
{
    [Serializable]
    public class Resort
    {
        public int ID;
        public string Name;
        public List<Hole> Holes;

        public Resort()
        {
            Holes = new List<Hole>();
        }
        public Resort(int id, string name)
        {
            ID = id;
            Name = name;
            Holes = new List<Hole>();
        }
    }
}
