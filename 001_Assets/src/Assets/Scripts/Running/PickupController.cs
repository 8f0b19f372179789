using UnityEngine;

// A power-up on the course: turns and bobs in place until the runner comes within reach (RunningController),
// then hands its type to the player's PowerupController
public class PickupController : MonoBehaviour
{
    public enum PickupType { DOUBLECOINS, INVULNERABLE, HEAL, SPEEDBOOST, LUNARLEAPS }

    public PickupType type;
    public float rotationSpeed = 90f;
    public float bobHeight = 1f;
    public float bobSpeed = 2f;

    public bool pickedUp { get; private set; }

    private GamePlayer gamePlayer;
    private Vector3 startPos;
    private float bobSeed;

    private void OnEnable()
    {
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    private void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    private void OnEnterGameMode(GamePlayer player)
    {
        if (player.IsLocalPlayer())
        {
            gamePlayer = player;
            player.RunningController.RegisterPickup(this);
        }
    }

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {
        transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
        transform.position = startPos + Vector3.up * Mathf.Sin(Time.time * bobSpeed + bobSeed) * bobHeight;
    }

    public void SeedRotation(float seed)
    {
        transform.Rotate(Vector3.up * seed);
    }

    public void SeedBobbing(float seed)
    {
        bobSeed = seed;
    }

    public void Pickup()
    {
        if (pickedUp)
            return;

        pickedUp = true;

        if (gamePlayer == null)
        {
            gamePlayer = GamePlayerManager.LocalPlayer;
        }
        gamePlayer.PowerupController.SetPower(type);

        // Hide the model, let the pickup sound finish, then go
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        PickupSoundController sound = GetComponent<PickupSoundController>();
        if (sound)
        {
            sound.PlayPickup();
        }
        Destroy(gameObject, sound ? sound.PickupSoundLength() : 0f);
    }
}
