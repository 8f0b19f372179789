// Stand-in for Unity's Animator and audio components: not Unity, only what the game's scripts call.
// Nothing is animated or heard: the Animator keeps its parameters and current state, the AudioSource its settings.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        internal float value;
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => name == state || name.EndsWith("." + state);
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        readonly Dictionary<string, AnimatorControllerParameter> values = new Dictionary<string, AnimatorControllerParameter>();
        string state = "";

        // The parameters set so far (no controller asset is loaded).
        public AnimatorControllerParameter[] parameters => values.Values.ToArray();

        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char c in name)
                h = h * 31 + c;
            hashNames[h] = name;
            return h;
        }

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            if (!values.TryGetValue(name, out AnimatorControllerParameter p))
                values[name] = p = new AnimatorControllerParameter { name = name, type = type };
            p.value = value;
        }

        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1f);
        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public void SetBool(int id, bool value) => SetBool(hashNames.TryGetValue(id, out string n) ? n : id.ToString(), value);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public bool GetBool(string name) => values.TryGetValue(name, out AnimatorControllerParameter p) && p.value != 0f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateName;

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
