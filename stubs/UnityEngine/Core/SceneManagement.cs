// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation: not Unity, only what the game's scripts call; scenes come from Host's scene table.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object other) => other is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount => Host.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Host.scenes[index]);
        public static bool SetActiveScene(Scene scene)
        {
            if (!Host.scenes.Contains(scene.data)) return false;
            Host.active = scene.data;
            return true;
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Host.sceneTable.Count)
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            else Host.sceneOps.Add((sceneBuildIndex, mode, null, new AsyncOperation()));
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = Host.sceneTable.FindIndex(s => s.name == sceneName || ShortName(s.name) == ShortName(sceneName));
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else LoadScene(index, mode);
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.sceneOps.Add((-1, LoadSceneMode.Single, sceneName, op));
            return op;
        }

        internal static string ShortName(string path) => path.Split('/').Last();
        internal static void Loaded(Scene scene, LoadSceneMode mode)
        {
            try { sceneLoaded?.Invoke(scene, mode); }
            catch (Exception e) { Host.Report(e); }
        }
        internal static void Clear() => sceneLoaded = null;
    }
}
