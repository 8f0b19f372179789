using System;

namespace NGCore.DailyChallenge
{
    [Serializable]
    public class DailyChallenge
    {
        public int ID;
        public string Name;
        public int ResortID;
        public int HoleID;
        public DailyChallengeObjective ObjectiveType;
        public string FirstRewardID;
        public string SecondRewardID;

        public DailyChallenge() { }

        public DailyChallenge(int id, string name, int resortID, int holeID, DailyChallengeObjective objectiveType, string firstRewardID, string secondRewardID)
        {
            ID = id;
            Name = name;
            ResortID = resortID;
            HoleID = holeID;
            ObjectiveType = objectiveType;
            FirstRewardID = firstRewardID;
            SecondRewardID = secondRewardID;
        }
    }

    public enum DailyChallengeObjective
    {
        MakePar,
        KillEnemies,
    }
}
