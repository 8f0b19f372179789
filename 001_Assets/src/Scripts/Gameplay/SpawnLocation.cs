/*
 * Marks a spawn point in the editor with a radius-2 wire sphere and, if assigned, the ninja mesh
 * at the spawn point's pose.
 */
using UnityEngine;

public class SpawnLocation : MonoBehaviour
{
    [SerializeField] private Mesh ninjaMesh;
    
    
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 2);
        if(ninjaMesh != null)
            Gizmos.DrawMesh(ninjaMesh, transform.position, transform.rotation);
    }
}
