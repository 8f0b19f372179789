/*
 * Depth-first search by exact name. It checks the transform itself, then each child subtree in
 * order, and returns the first match, or null when nothing matches.
 */
using UnityEngine;

public static class GeneralFunctions
{
    public static Transform SearchHierarchy(this Transform current, string name)
    {
        if (current.name == name)
        {
            return current;
        }

        for (int i = 0; i < current.childCount; i++)
        {
            var found = SearchHierarchy(current.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
}
