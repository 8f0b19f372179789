// Stand-in for Unity's UnityEngine.Playables (timelines): not Unity, only what the game's scripts call. Nothing is played; the director records that Play was called.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public struct PlayableBinding
    {
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
    }

    // A timeline asset; a blank one has no tracks.
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual IEnumerable<PlayableBinding> outputs => new PlayableBinding[0];
    }

    public class PlayableDirector : Behaviour
    {
        class Blank : PlayableAsset { }
        readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        public PlayableAsset playableAsset { get; set; } = new Blank();
        public PlayState state { get; private set; }
        public void Play() => state = PlayState.Playing;
        public void SetGenericBinding(Object key, Object value)
        {
            if ((object)key != null)
                bindings[key] = value;
        }
        public Object GetGenericBinding(Object key) => (object)key != null && bindings.TryGetValue(key, out var value) ? value : null;
    }
}
