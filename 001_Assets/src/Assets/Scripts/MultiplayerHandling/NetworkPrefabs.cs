/*
 * Stores a player prefab and further prefab references in an asset created from the editor's
 * Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NetworkPrefabs", menuName = "Studio Name/NetworkPrefabs")]
public class NetworkPrefabs : ScriptableObject
{
    public GameObject playerPrefab;
    public GameObject[] otherPrefabs;
}
