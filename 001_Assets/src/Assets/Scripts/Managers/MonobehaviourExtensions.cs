/*
 * Outside multiplayer every MonoBehaviour counts as local. Otherwise the GamePlayer on it or a
 * parent decides, and a missing player or network player means not local.
 */
using UnityEngine;

public static class MonobehaviourExtensions
{
    public static bool IsLocalPlayer(this MonoBehaviour mb)
    {
        if (!CommandLineArgs.IsMultiplayer)
        {
            return true;
        }

        GamePlayer gamePlayer = mb.GetGamePlayer();

        if (gamePlayer == null || gamePlayer.NetworkPlayer == null)
        {
            return false;
        }

        return gamePlayer.NetworkPlayer.isLocalPlayer;
    }

    public static GamePlayer GetGamePlayer(this MonoBehaviour mb)
    {
        return mb.GetComponentInParent<GamePlayer>();
    }
}
