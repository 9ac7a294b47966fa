// Stand-in for Unity's UI package (UnityEngine.UI) and its event delegates: graphics keep their
// colour, text and sprite for the screen dump to show; a button keeps its wired calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.UI {
    public class Graphic : Component {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
        Material _material;
        public Material materialForRendering => _material ??= new Material();
    }

    public class Button : Component {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>The calls wired to a button, each with its argument, as a scene or prefab holds them.</summary>
        public class ButtonClickedEvent {
            readonly List<(Delegate call, object[] args)> _calls = new List<(Delegate, object[])>();

            public void AddListener(UnityAction call) => _calls.Add((call, null));
            public void AddListener(UnityAction<int> call, int argument) => _calls.Add((call, new object[] { argument }));

            public void Invoke() {
                foreach (var (call, args) in _calls.ToArray())
                    call.Method.Invoke(call.Target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }

            /// <summary>A copy whose calls go to the remapped targets.</summary>
            internal ButtonClickedEvent Copy(Func<object, object> remap) {
                var copy = new ButtonClickedEvent();
                copy._calls.AddRange(_calls.Select(c => (Delegate.CreateDelegate(c.call.GetType(), remap(c.call.Target), c.call.Method), c.args)));
                return copy;
            }
        }
    }

    public class Slider : Component {
        public float value;
    }

    public class ScrollRect : Component {
        public RectTransform content;
    }

    public class CanvasScaler : Component {
        public float matchWidthOrHeight;
    }
}
