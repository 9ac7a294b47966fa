// Stand-in for the Unity engine's objects: Object (with Unity's null), GameObject, Component,
// MonoBehaviour and its coroutines, Instantiate and Destroy. The frame loop that drives them is Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

#pragma warning disable CS0660, CS0661

namespace UnityEngine {
    public class Object {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        internal virtual bool IsAlive => !destroyed;

        /// <summary>A destroyed object equals null and is false, as in Unity.</summary>
        public static implicit operator bool(Object o) => o is not null && o.IsAlive;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Copies the whole hierarchy: each component anew with its public fields copied, and a
        /// reference into the original hierarchy pointing into the copy. The copy keeps the original's name,
        /// without Unity's "(Clone)", so that a tap can name it.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null, bool worldPositionStays = true) {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        field.SetValue(pair.Value, Remap(field.GetValue(from), map));
            copy.transform.SetParent(parent, worldPositionStays);
            Host.Awaken(copy);
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map) {
            var copy = new GameObject(original.name) { activeSelfField = original.activeSelfField };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (Transform child in original.transform)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Object[] array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
                    return copy;
                case Button.ButtonClickedEvent clicked:
                    return clicked.Copy(target => Remap(target, map));
                default:
                    return value;
            }
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            if (obj is GameObject gameObject) Host.doomed.Add(gameObject);
        }

        /// <summary>The first component of type T on a live, active object, in hierarchy order.</summary>
        public static T FindObjectOfType<T>() where T : Object =>
            Host.ActiveObjects().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;

        public GameObject(string name = "New Game Object") {
            this.name = name;
            Attach(new RectTransform());
            Host.roots.Add(transform);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            activeSelfField = value;
            Host.Awaken(this);
        }

        internal Component Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = (T)Attach(new T());
            Host.Awaken(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool IsAlive => !destroyed && gameObject.IsAlive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        /// <summary>Calls the method of that name on every component of this object that has one.</summary>
        public void SendMessage(string methodName) {
            foreach (var component in gameObject.components.ToArray()) Host.Call(component, methodName);
        }

        /// <summary>As SendMessage, on this object and then on each of its ancestors.</summary>
        public void SendMessageUpwards(string methodName) {
            for (var t = transform; t is not null; t = t.parent) t.SendMessage(methodName);
        }
    }

    public class MonoBehaviour : Component {
        /// <summary>Runs the routine at once up to its first yield; the rest runs in the frames after.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done) Host.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine is not null) routine.done = true;
        }
    }

    public sealed class Coroutine {
        readonly MonoBehaviour _owner;
        readonly IEnumerator _routine;
        internal bool done;
        object _wait;
        int _yieldFrame;
        double _secondsLeft;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; _routine = routine; }

        internal void Step() {
            if (!_routine.MoveNext()) {
                done = true;
                return;
            }
            _wait = _routine.Current;
            _yieldFrame = Host.frame;
            _secondsLeft = _wait is WaitForSeconds w ? w.seconds : 0;
        }

        /// <summary>Resumes a routine that waits for the next frame or for scaled seconds, or, at the end
        /// of the frame, one that waits for it; a routine ends with its object.</summary>
        internal void Tick(bool endOfFrame) {
            if (done || endOfFrame != _wait is WaitForEndOfFrame) return;
            if (!_owner || !_owner.gameObject.activeInHierarchy) {
                done = true;
                return;
            }
            if (!endOfFrame && _yieldFrame == Host.frame) return;
            if ((_secondsLeft -= Time.deltaTime) > 0) return;
            Step();
        }
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent) { }
    }
}
