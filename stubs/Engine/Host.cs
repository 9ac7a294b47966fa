// Not Unity's API: the host that does the Unity player's frame loop for the start and the tests.
// It calls the components' private Awake, Start, Update and OnDestroy as Unity does, resumes
// coroutines, and destroys objects at the end of the frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Host {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static int frame;
        internal static KeyCode? keyDown;
        static readonly Dictionary<(System.Type, string), MethodInfo> _methods = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Runs one frame of the given length: Start where due, Update, coroutines, then the
        /// end of the frame.</summary>
        public static void RunFrame(float seconds) {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            var components = ActiveObjects().SelectMany(o => o.components).ToList();
            foreach (var component in components.Where(c => !c.started && IsRunning(c))) {
                component.started = true;
                if (Call(component, "Start") is IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
            }
            foreach (var component in components.Where(IsRunning)) Call(component, "Update");
            foreach (var coroutine in coroutines.ToArray()) coroutine.Tick(false);
            foreach (var coroutine in coroutines.ToArray()) coroutine.Tick(true);
            coroutines.RemoveAll(c => c.done);
            DestroyDoomed();
            keyDown = null;
            frame++;
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void PressKey(KeyCode key) => keyDown = key;

        /// <summary>Clears everything between two scenes: objects, coroutines, tweens and time scale.</summary>
        public static void Clear() {
            doomed.AddRange(roots.Select(t => t.gameObject));
            DestroyDoomed();
            coroutines.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Time.timeScale = 1;
            keyDown = null;
            quitRequested = false;
        }

        static bool IsRunning(Component c) => c.IsAlive && c.gameObject.activeInHierarchy;

        /// <summary>The live objects that are active in the hierarchy, in hierarchy order.</summary>
        public static IEnumerable<GameObject> ActiveObjects() => Descendants(roots.ToArray()).Where(o => o.activeInHierarchy);

        static IEnumerable<GameObject> Descendants(IEnumerable<Transform> transforms) =>
            transforms.SelectMany(t => Descendants(t.Cast<Transform>()).Prepend(t.gameObject));

        /// <summary>Runs Awake on each component of the object and its children that is active in the
        /// hierarchy and has not had it yet.</summary>
        internal static void Awaken(GameObject gameObject) {
            foreach (var o in Descendants(new[] { gameObject.transform }).Where(o => o.activeInHierarchy).ToList())
                foreach (var component in o.components.Where(c => !c.awoken).ToList()) {
                    component.awoken = true;
                    Call(component, "Awake");
                }
        }

        static void DestroyDoomed() {
            while (doomed.Count > 0) {
                var gameObject = doomed[0];
                doomed.RemoveAt(0);
                if (gameObject.destroyed) continue;
                var all = Descendants(new[] { gameObject.transform }).ToList();
                foreach (var component in all.SelectMany(o => o.components).Where(c => c.awoken).ToList())
                    Call(component, "OnDestroy");
                foreach (var o in all) o.destroyed = true;
                gameObject.transform.SetParent(null);
                roots.Remove(gameObject.transform);
            }
        }

        /// <summary>Calls a method without parameters by name, private ones of base classes included.</summary>
        internal static object Call(Component component, string methodName) {
            var type = component.GetType();
            if (!_methods.TryGetValue((type, methodName), out var method)) {
                for (var t = type; method is null && t is not null; t = t.BaseType)
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                         null, System.Type.EmptyTypes, null);
                _methods[(type, methodName)] = method;
            }
            return method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
