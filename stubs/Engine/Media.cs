// Stand-in for the Unity engine's media: audio that keeps what it plays instead of sounding, an
// Animator that runs named states for their length, sprites and atlases that are named blank
// placeholders, materials that keep their texture offsets, and a particle system that draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class AudioClip : Object {
        public AudioClip(string name) { this.name = name; }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class AudioSource : Component {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>The clips played once since the last Stop.</summary>
        public List<AudioClip> playedOneShots { get; } = new List<AudioClip>();

        public void Play() => isPlaying = true;

        public void Stop() {
            isPlaying = false;
            playedOneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip) => playedOneShots.Add(clip);
    }

    /// <summary>One state of an animation asset: its length, the message sent to the object when it
    /// ends (or null), and whether its trigger may cut into another state.</summary>
    public struct AnimatorState {
        public float length;
        public string endMessage;
        public bool fromAnyState;
    }

    public class Animator : Component {
        const string Idle = "Idle";
        string _state = Idle;
        float _timeLeft;

        /// <summary>The animation asset, shared by copies as a prefab's asset is.</summary>
        public Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();

        /// <summary>Enters the state of that name from idle, or from any state if it allows that.</summary>
        public void SetTrigger(string name) {
            if (!states.TryGetValue(name, out var state) || _state != Idle && !state.fromAnyState) return;
            _state = name;
            _timeLeft = state.length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);

        void Update() {
            if (_state == Idle || (_timeLeft -= Time.deltaTime) > 0) return;
            var endMessage = states[_state].endMessage;
            _state = Idle;
            if (endMessage is not null) SendMessage(endMessage);
        }
    }

    public struct AnimatorStateInfo {
        readonly string _name;
        internal AnimatorStateInfo(string name) { _name = name; }
        public bool IsName(string name) => name == _name;
    }

    public class Sprite : Object {
        readonly Vector2 _size;
        public Sprite(string name, Vector2 size) { this.name = name; _size = size; }
        public Rect rect => new Rect(0, 0, _size.x, _size.y);
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
    }

    public class Material : Object {
        readonly Dictionary<int, Vector2> _offsets = new Dictionary<int, Vector2>();
        public Vector2 GetTextureOffset(int nameID) => _offsets.TryGetValue(nameID, out var offset) ? offset : Vector2.zero;
        public void SetTextureOffset(int nameID, Vector2 value) => _offsets[nameID] = value;
        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);
    }

    public static class Shader {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) => _ids.TryGetValue(name, out var id) ? id : _ids[name] = _ids.Count + 1;
    }

    public class ParticleSystem : Component {
        /// <summary>Particles are the renderer's work; nothing is drawn here.</summary>
        public void Play() { }
    }
}

namespace UnityEngine.U2D {
    public class SpriteAtlas : Object {
        readonly Dictionary<string, Sprite> _sprites;
        public SpriteAtlas(IEnumerable<Sprite> sprites) { _sprites = sprites.ToDictionary(s => s.name); }

        /// <summary>Null when the atlas has no sprite of that name.</summary>
        public Sprite GetSprite(string name) => _sprites.TryGetValue(name, out var sprite) ? sprite : null;
    }
}
