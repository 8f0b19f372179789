/*
 * Flies one kill icon to the enemy chest and adds it to the chest's kill count on arrival. It
 * works like the star version, but it reads the enemy chest timer. When that timer has run out the
 * icon is destroyed at once; otherwise it is thrown upward and falls for five seconds. There is no
 * separate start call.
 */
using UnityEngine;

public partial class EnemyKillController : MonoBehaviour
{
    [Header("Properties")]
    public float speed;

    private EndGameChest chest;
    private bool move;
    private bool drop;
    private float dropTimer = 5f;
    private Vector3 dropSpeed = new Vector3(0f, 300f, 0f);
    private Vector3 dropAccel = new Vector3(0f, -2000f, 0f);

	private void Update() {
        if (this.move) {
            transform.position = Vector2.MoveTowards(transform.position, chest.transform.position, speed * Time.deltaTime);

            if (transform.position == chest.transform.position && chest.endGameController.EnemyChestTimeRem <= 0) {
                move = false;
                chest.IncEnemy();
                Destroy(gameObject);
            }
            else if (transform.position == chest.transform.position && chest.endGameController.EnemyChestTimeRem > 0) {
                move = false;
                drop = true;
                chest.IncEnemy();
            }
        }

        if (drop) {
            var position = transform.position;
            position += dropSpeed * Time.deltaTime;
            dropSpeed += dropAccel * Time.deltaTime;
            transform.position = position;

            dropTimer -= Time.deltaTime;
            if (dropTimer < 0f) {
                Destroy(gameObject );
            }
        }
    }

    /// <summary>
    /// Setting the chest also starts the flight, so the icon moves from the first Update after
    /// spawning.
    /// </summary>
    public void SetChest(EndGameChest c) { chest = c; move = true; }
}
