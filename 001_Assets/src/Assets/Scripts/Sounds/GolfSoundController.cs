/*
 * Plays golf-round sounds on the inherited audioSource: club swaps, swing sounds, a runner-start
 * cue and terrain impacts. PlayClubSound prefers a ClubSoundController on the club object and
 * otherwise chooses a clip by the club's type. Terrain impacts map each terrain type to a clip
 * array and play a random entry, but are dropped while the source is still playing. All paths
 * share one source, so a new clip replaces the one in progress.
 */
using UnityEngine;

// This class handles our club swaping, driver sounds, and wood sounds.
public class GolfSoundController : SoundController
{
    // Default clubswap sound
    [Header("Default Club Sounds")]
    public AudioClip clubSwap;

    // Club Sounds
    [Header("Club Sounds")]
    public AudioClip driverSound;
    public AudioClip woodSound;
    public AudioClip ironSound;
    public AudioClip ninjaIronSound;
    public AudioClip wedgeSound;
    public AudioClip putterSound;

    // Terrain sounds
    [Header("Terrain Sounds")]
    public AudioClip[] fairwaySound;
    public AudioClip[] roughSound;      // Play Hit Sound, shrub sound
    public AudioClip[] greenSound;
    public AudioClip[] sandSound;       // hit sand
    public AudioClip[] mushroomSound;   // Spring sound
    public AudioClip[] bridgeSound;     // wood footstep
    public AudioClip[] waterSound;      // Splash

    [Header("Course Sounds")]
    public AudioClip runnerStart;

    public void PlayClubSwap()
    {
        // PlayClubSwap may run before Start has created audioSource. It first reuses any
        // AudioSource already on the object and only adds a new one when there is none.
        if (!audioSource)
        {
            if (GetComponent<AudioSource>())
            {
                audioSource = GetComponent<AudioSource>();
            } else
            {
                AssignAudioSource();
            }
        }

        // The source is ensured even when no swap clip is assigned, so later calls find it set.
        if(!clubSwap) { return; }
        audioSource.clip = clubSwap;
        audioSource.Play();
    }

    public void PlayClubSound(GameObject club, NGCore.Data.GolfClub golfClub)
    {
        // When the club object carries a ClubSoundController with a clip, that clip plays on the
        // club's own source and the type switch is skipped.
        if (club.GetComponent<ClubSoundController>())
        {
            if (club.GetComponent<ClubSoundController>().HasSound())
            {
                club.GetComponent<ClubSoundController>().PlaySwing();
                return;
            }
        }
        else
        {
            switch(golfClub.ClubType)
            {
                // Club types not matched by a case fall to default and play nothing.
                default: break;
                case NGCore.Data.ClubType.Driver:
                    PlayDriverSound();
                    break;
                case NGCore.Data.ClubType.Wood:
                    PlayWoodSound();
                    break;
                case NGCore.Data.ClubType.Iron:
                    PlayIronSound();
                    break;
                case NGCore.Data.ClubType.NinjaIron:
                    PlayNinjaIronSound();
                    break;
                case NGCore.Data.ClubType.Wedge:
                    PlayWedgeSound();
                    break;
                case NGCore.Data.ClubType.Putter:
                    PlayPutterSound();
                    break;
            }
        }
    }

    /// <summary>
    /// Each per-club helper plays its clip on the shared source, or returns without sound when that
    /// clip is unassigned.
    /// </summary>
    void PlayDriverSound()
    {
        if (!driverSound) { return; }
        audioSource.clip = driverSound;
        audioSource.Play();
    }

    void PlayWoodSound()
    {
        if (!woodSound) { return; }
        audioSource.clip = woodSound;
        audioSource.Play();
    }

    void PlayIronSound()
    {
        if (!ironSound) { return; }
        audioSource.clip = ironSound;
        audioSource.Play();
    }

    void PlayNinjaIronSound()
    {
        if (!ninjaIronSound) { return; }
        audioSource.clip = ninjaIronSound;
        audioSource.Play();
    }

    void PlayWedgeSound()
    {
        if (!wedgeSound) { return; }
        audioSource.clip = wedgeSound;
        audioSource.Play();
    }

    void PlayPutterSound()
    {
        if (!putterSound) { return; }
        audioSource.clip = putterSound;
        audioSource.Play();
    }

    /// <summary>
    /// Plays the runner-start cue on the shared source and cuts off any club or terrain sound in
    /// progress.
    /// </summary>
    public void PlayRunnerStart()
    {
        if (!runnerStart) { return; }
        audioSource.clip = runnerStart;
        audioSource.Play();
    }

    public void PlayTerrainHit(GolfTerrain.TerrainType terrain)
    {
        // We don't want to spam our terrain sounds when our ball is rattling around
        if (audioSource.isPlaying) { return; }
        // TEE reuses the fairway clips and DEEP_ROUGH the rough clips. Terrain types without a
        // case fall to default and stay silent.
        switch(terrain)
        {
            default:
                break;
            case GolfTerrain.TerrainType.FAIRWAY:
                PlayFairwayHit();
                break;
            case GolfTerrain.TerrainType.GREEN:
                PlayGreenHit();
                break;
            case GolfTerrain.TerrainType.ROUGH:
                PlayRoughtHit();
                break;
            case GolfTerrain.TerrainType.DEEP_ROUGH:
                PlayRoughtHit();
                break;
            case GolfTerrain.TerrainType.SAND:
                PlaySandHit();
                break;
            case GolfTerrain.TerrainType.TEE:
                PlayFairwayHit();
                break;
            case GolfTerrain.TerrainType.MUSHROOM:
                PlayMushroomHit();
                break;
            // OB routes to PlayOBHit, which has an empty body.
            case GolfTerrain.TerrainType.OB:
                PlayOBHit();
                break;
            case GolfTerrain.TerrainType.WATER:
                PlayWaterHit();
                break;
            case GolfTerrain.TerrainType.BRIDGE:
                PlayBridgeHit();
                break;
        }
    }

    /// <summary>
    /// Picks a clip uniformly at random. The int overload of Random.Range excludes its max, so with
    /// three clips the index is 0, 1 or 2. An empty array plays nothing.
    /// </summary>
    void PlayFairwayHit()
    {
        if (fairwaySound.Length > 0)
        {
            int soundToPlay = Random.Range(0, fairwaySound.Length);

            AudioClip clip = fairwaySound[soundToPlay];

            audioSource.clip = clip;

            audioSource.Play();
        }
    }

    /// <summary>
    /// Same random pick, over the green clips.
    /// </summary>
    void PlayGreenHit()
    {
        if (greenSound.Length > 0)
        {
            int soundToPlay = Random.Range(0, greenSound.Length);

            AudioClip clip = greenSound[soundToPlay];

            audioSource.clip = clip;

            audioSource.Play();
        }
    }

    /// <summary>
    /// Serves both ROUGH and DEEP_ROUGH, with the same random pick over the rough clips.
    /// </summary>
    void PlayRoughtHit()
    {
        if (roughSound.Length > 0)
        {
            int soundToPlay = Random.Range(0, roughSound.Length);

            AudioClip clip = roughSound[soundToPlay];

            audioSource.clip = clip;

            audioSource.Play();
        }
    }

    /// <summary>
    /// Same random pick, over the sand clips.
    /// </summary>
    void PlaySandHit()
    {
        if (sandSound.Length > 0)
        {
            int soundToPlay = Random.Range(0, sandSound.Length);

            AudioClip clip = sandSound[soundToPlay];

            audioSource.clip = clip;

            audioSource.Play();
        }
    }

    /// <summary>
    /// Same random pick, over the mushroom clips.
    /// </summary>
    void PlayMushroomHit()
    {
        if (mushroomSound.Length > 0)
        {
            int soundToPlay = Random.Range(0, mushroomSound.Length);

            AudioClip clip = mushroomSound[soundToPlay];

            audioSource.clip = clip;

            audioSource.Play();
        }
    }

    /// <summary>
    /// Same random pick, over the water clips.
    /// </summary>
    void PlayWaterHit()
    {
        if (waterSound.Length > 0)
        {
            int soundToPlay = Random.Range(0, waterSound.Length);

            AudioClip clip = waterSound[soundToPlay];

            audioSource.clip = clip;

            audioSource.Play();
        }
    }

    /// <summary>
    /// Same random pick, over the bridge clips.
    /// </summary>
    void PlayBridgeHit()
    {
        if (bridgeSound.Length > 0)
        {
            int soundToPlay = Random.Range(0, bridgeSound.Length);

            AudioClip clip = bridgeSound[soundToPlay];

            audioSource.clip = clip;

            audioSource.Play();
        }
    }

    void PlayOBHit()
    {

    }
}
