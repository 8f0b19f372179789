/*
 * Loader that persists across scene loads. When exactly two scenes are open, it reloads from scene
 * 0, remembers the extra scene's name and unloads every scene other than Main.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugLoader : MonoBehaviour
{
    public static string FORCED_SCENE_LOAD_NAME = "";

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        // Any other scene count clears the forced scene name and does nothing else.
        if (SceneManager.sceneCount != 2)
        {
            FORCED_SCENE_LOAD_NAME = "";
            return;
        }

        GamePlayerManager gamePlayerManager = FindObjectOfType<GamePlayerManager>();
        if (gamePlayerManager)
            Destroy(gamePlayerManager.gameObject);

        SceneManager.LoadScene(0);
        var scenes = new Scene[SceneManager.sceneCount];
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            scenes[i] = SceneManager.GetSceneAt(i);
            // The last loaded scene that is neither the golf game scene nor "Main" becomes
            // FORCED_SCENE_LOAD_NAME.
            if (!scenes[i].name.Equals(MainController.GolfGameSceneName, System.StringComparison.OrdinalIgnoreCase) && (!scenes[i].name.Equals("Main", System.StringComparison.OrdinalIgnoreCase)))
            {
                FORCED_SCENE_LOAD_NAME = scenes[i].name;
            }
        }

        foreach (var scene in scenes)
        {
            if (!scene.name.Equals("Main", System.StringComparison.OrdinalIgnoreCase))
                SceneManager.UnloadSceneAsync(scene.name);
        }
    }
}
