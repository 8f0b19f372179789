/*
 * Represents a hole cup whose renderer bounds supply both the hole location and the in-hole test.
 * A coroutine that waits for a GolfController hands it that location, and so does each
 * enter-game-mode event. At start it fires the camera flyby trigger named after the scene, or
 * cancels flyby on every GolfController if none exists. It also hands out tee-off positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HoleController : SoundController
{
    [SerializeField]
    private bool useSceneLighting = true;

    private GolfController golfController;

    public List<GameObject> startingLocations;

    // Get the center of the green collider of the hole
    public Vector3 HoleLocation
    {
        get
        {
            return _renderer.bounds.center;
        }
    }

    // The first shot from a regular hole starts at the tee, so direction is that way
    public Vector3 FirstShotDirection
    {
        get
        {
            if (shotFromTee)
                return shotFromTee.position;
            return HoleLocation;
        }
    }

    Animator cameraAnimator;
    Renderer _renderer;

    [SerializeField]
    private Transform shotFromTee;

    void OnEnable()
    {
        EventManager.OnEnterGameMode += OnEnterGameMode;
        SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
    }

    void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
        SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
    }

    private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Making this scene active when it loads means Unity uses its lighting settings.
        if (useSceneLighting && scene == gameObject.scene)
        {
            SceneManager.SetActiveScene(scene);
        }
    }
    
    void OnEnterGameMode(GamePlayer player)
    {
        player.GolfController.SetHoleLocation(HoleLocation);
    }

    public bool IsBallInHole(Vector3 ballPosition)
    {
        return _renderer.bounds.Contains(ballPosition);
    }

    private void OnDrawGizmos()
    {
        var r = GetComponent<Renderer>();
        Gizmos.DrawWireCube(r.bounds.center, r.bounds.size);
    }

    void Awake()
    {
        // The renderer is cached first because the coroutine runs immediately up to its first
        // yield and may read HoleLocation in this same call.
        _renderer = GetComponent<Renderer>();
        StartCoroutine(HookupHoleLocation());
        cameraAnimator = Camera.main.GetComponent<Animator>();
    }

    public override void Start()
    {
        base.Start();
        string sceneName = gameObject.scene.name;

        bool hasFlyby = false;
        // A flyby counts as present only if the camera animator has a parameter named exactly like
        // this scene.
        foreach (AnimatorControllerParameter p in cameraAnimator.parameters)
        {
            if (p.name == sceneName)
                hasFlyby = true;
        }

        if (hasFlyby)
        {
            cameraAnimator.SetTrigger(sceneName);
        }
        else
        {
            Camera.main.GetComponent<GolfCameraBehaviour>().CancelAnimatedFlyby();
            foreach (GolfController g in FindObjectsOfType<GolfController>())
            {
                g.FlybyAnimation = false;
            }
        }
    }

    IEnumerator HookupHoleLocation()
    {
        while (FindObjectOfType<GolfController>() == null)
        {
            yield return null;
        }
        golfController = FindObjectOfType<GolfController>();
        golfController.holeLocation = HoleLocation;
    }

    public Vector3 GetStartingLocation()
    {
        // Integer Random.Range excludes the upper bound, so with 4 entries the pick is an index
        // from 0 to 3. The picked entry is removed so later calls never return it again, and an
        // empty list makes the indexing throw.
        int rnd = Random.Range(0, startingLocations.Count);
        GameObject locationObject = startingLocations[rnd];
        startingLocations.Remove(locationObject);
        return locationObject.transform.position;
    }

    /// <summary>
    /// Removes nothing; the index refers to the list as it stands now, which shrinks after calls to
    /// the random overload.
    /// </summary>
    public Vector3 GetStartingLocation(int playerNumber)
    {
        return startingLocations[playerNumber].transform.position;
    }
}
