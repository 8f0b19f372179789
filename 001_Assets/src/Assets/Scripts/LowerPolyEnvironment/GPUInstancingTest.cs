/*
 * Scatters grass copies over a mesh when the scene starts and then snaps them onto its surface.
 * Each copy is a random prefab placed at a random mesh vertex, jittered within radius, shifted 25
 * along z, spun randomly about z and parented to this object. This object is then turned -90
 * degrees about x, carrying the copies with it, and each copy casts a ray straight down.
 */
using System.Collections.Generic;
using UnityEngine;

public class GPUInstancingTest : MonoBehaviour
{
    public Transform[] prefab;

    public int instances = 10;

    public float radius = 10;

    public MeshFilter meshFilter;

    private List<Transform> grass = new List<Transform>();

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < instances; i++) {
            Transform instant = Instantiate(prefab[Random.Range(0, prefab.Length)]);
            instant.SetParent(transform);
            Vector3[] vertices = meshFilter.mesh.vertices;
            int vertIndex = Random.Range(0, vertices.Length);
            Vector3 position = vertices[vertIndex];
            position += Random.insideUnitSphere * radius;
            position.z += 25;
            instant.position = position;
            instant.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));

            grass.Add(instant);
        }

        transform.eulerAngles = new Vector3(-90, 0, 0);

        foreach (Transform g in grass) {
            RaycastHit hit;
            // A copy whose ray hits the mesh's own object moves to the hit point, one that hits
            // any other collider is destroyed, and one that hits nothing stays where it is.
            if (Physics.Raycast(g.position, Vector3.down, out hit)) {
                if (hit.collider.gameObject == meshFilter.gameObject) {
                    g.position = hit.point;
                }
                else {
                    Destroy(g.gameObject);
                }
            }
        }
    }
}
