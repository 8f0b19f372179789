using UnityEngine;

// What a gopher throws: flies along its launch direction and hurts the runner it reaches
public class EnemyProjectile : MonoBehaviour
{
    public float speed = 120f;
    public int damage = 1;
    public float hitRadius = 6f;
    public float lifeTime = 3f;

    private Vector3 velocity;
    private float timer;
    private bool flying;

    public void LaunchProjectile(Vector3 dir)
    {
        velocity = dir.normalized * speed;
        timer = lifeTime;
        flying = true;
    }

    // The thrower died: the projectile goes with it
    public void OnParentDeath()
    {
        flying = false;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!flying)
            return;

        transform.position += velocity * Time.deltaTime;
        timer -= Time.deltaTime;

        foreach (RunningBehavior runner in FindObjectsOfType<RunningBehavior>())
        {
            if (!runner.IsDead() && Vector3.Distance(runner.GetWaistPosition(), transform.position) < hitRadius)
            {
                runner.TakeDamage(damage, transform.position);
                timer = 0f;
                break;
            }
        }

        if (timer <= 0f)
        {
            flying = false;
            gameObject.SetActive(false);
        }
    }
}
