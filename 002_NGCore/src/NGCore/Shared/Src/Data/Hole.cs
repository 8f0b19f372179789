using System;

namespace NGCore.Data
{
    [Serializable]
    public class Hole
    {
        public int ID; // local ID
        public string Name;
        public string Path; // path to config file
        public int Par;
        public int MaxWindSpeed;
        public Hole()
        {
        }
        public Hole(int id, string name, string path, int par, int maxWindSpeed)
        {
            ID = id;
            Name = name;
            Path = path;
            Par = par;
            MaxWindSpeed = maxWindSpeed;
        }
    }
}
