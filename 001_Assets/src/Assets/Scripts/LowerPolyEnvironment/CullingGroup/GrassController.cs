/*
 * Shrinks a grass object's height with its distance from the main camera and hides it when far
 * away. Within 200 units it is full size, between 200 and 400 its y scale falls linearly toward 0,
 * and beyond 400 its renderer is disabled.
 */
using UnityEngine;

public class GrassController : MonoBehaviour
{
    private GamePlayer localPlayer;

    private float renderDistance = 400;
    private float maxSizeDistance = 200;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float bladeDistance = Vector3.Distance(transform.position, Camera.main.transform.position);
        float distanceFromMin = bladeDistance - maxSizeDistance;

        if (bladeDistance > renderDistance) { // cull
            GetComponent<MeshRenderer>().enabled = false;
        }
        else if (bladeDistance > maxSizeDistance) {
            GetComponent<MeshRenderer>().enabled = true;
            // For example, at 300 units the fraction is (300 - 200) / 200 = 0.5, giving a y scale
            // of 0.5, and at 400 the scale reaches 0.
            float scale = distanceFromMin / (renderDistance - maxSizeDistance);
            transform.localScale = new Vector3(1, 1 - scale, 1);

        }
        else { // full size
            GetComponent<MeshRenderer>().enabled = true;
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
