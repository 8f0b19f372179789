using UnityEngine;
using UnityEngine.UI;

// The "+/- power-up" text: once told to die it rises and fades, then goes
public class PowerUpTextController : MonoBehaviour
{
    public float lifeTime = 1.5f;
    public float riseSpeed = 60f;
    private bool dying;

    public void Die()
    {
        dying = true;
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        if (!dying)
            return;

        transform.position += Vector3.up * riseSpeed * Time.deltaTime;

        Text text = GetComponent<Text>();
        if (text)
        {
            Color color = text.color;
            color.a -= Time.deltaTime / lifeTime;
            text.color = color;
        }
    }
}
