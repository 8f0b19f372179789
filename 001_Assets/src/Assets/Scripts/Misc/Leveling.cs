/*
 * Converts between experience and player level. The threshold for level L of 2 or more is
 * 25(L-1)(L-2)+30, and level 1 starts at 0, giving 30 for level 2, 80 for level 3 and 180 for
 * level 4.
 */
using NGCore.Data;
using UnityEngine;

public static class Leveling
{
    public static int GetLevelFromExp(int exp)
    {
        int level = 0;
            
        if (exp < 30)
        {
            level = 1;
        }
        else if (exp >= 30 && exp < 80)
        {
            level = 2;
        }
        else
        {
            // The first threshold above exp gives the level, one below that threshold's level. Exp
            // at or above 975180, the threshold for level 199, matches nothing and leaves the
            // result at 0.
            for (int i = 2; i < 200; i++)
            {
                int expForLevel = ((i - 1) * (i - 2) * 25) + 30;
                if (exp < expForLevel)
                {
                    level = i - 1;
                    break;
                }
            }
        }

        return level;
    }

    public static int GetExpForLevel(int level)
    {
        int exp = 0;
        
        if (level == 1)
        {
            exp = 0;
        }
        else
        {
            exp = ((level - 1) * (level - 2) * 25) + 30;
        }

        return exp;
    }

    public static int GetExpForLevelUp(int level)
    {
        int expNeeded = 0;
        
        if (level == 1)
        {
            expNeeded = 30;
        }
        else
        {
            int Exp_Current = GetExpForLevel(level);
            // For example, level 3 needs 180 - 80 = 100 more experience.
            expNeeded = GetExpForLevel(level + 1) - Exp_Current;
        }

        return expNeeded;
    }
}
