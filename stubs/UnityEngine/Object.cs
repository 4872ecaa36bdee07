// Stand-in for the Unity engine, which is not rebuilt here: scene objects, components and the
// transform hierarchy, with only the members that the game's scripts and the host example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An object destroyed by a level load compares equal to null, as in the engine.
    /// </summary>
    public class Object
    {
        internal virtual bool Destroyed => false;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.Destroyed;

        /// <summary>
        /// Copies a GameObject with its children and components into the scene.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = ((GameObject)original).Clone();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Keeps the GameObject through level loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).Kept = true;
        }

        /// <summary>
        /// The components of type T on the scene's active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return PlayerLoop.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToArray();
        }
    }

    /// <summary>
    /// An object of the scene; each one made joins the scene that is loaded.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Kept;
        internal bool Removed;
        private bool _active = true;

        public string name;
        public string tag = "Untagged";

        /// <summary>
        /// A Transform type among the components, such as RectTransform, becomes the transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            foreach (var type in components.Where(t => t != transformType))
            {
                AddComponent(type);
            }
            PlayerLoop.Objects.Add(this);
        }

        public Transform transform { get; private set; }

        internal override bool Destroyed => Removed;

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public Renderer renderer => GetComponent<Renderer>();

        public void SetActive(bool value)
        {
            _active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's components and its active descendants', this object first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return Tree().Where(o => o == this || o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Calls the named method on each MonoBehaviour here, with the value when the method takes one.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            var received = false;
            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToList())
            {
                received |= PlayerLoop.Invoke(behaviour, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            return PlayerLoop.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return PlayerLoop.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.Children.SelectMany(c => c.gameObject.Tree()));
        }

        internal GameObject Clone()
        {
            var copy = new GameObject(name) { tag = tag, _active = _active };
            copy.Components.Clear();
            foreach (var component in Components)
            {
                copy.Components.Add(component.CopyTo(copy));
            }
            copy.transform = (Transform)copy.Components[0];
            foreach (var child in transform.Children)
            {
                var childCopy = child.gameObject.Clone().transform;
                childCopy.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public Rigidbody rigidbody => gameObject.rigidbody;

        public Renderer renderer => gameObject.renderer;

        internal override bool Destroyed => gameObject.Destroyed;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A script: the player loop calls its Awake, Start, FixedUpdate, Update and LateUpdate.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        /// <summary>
        /// Runs the routine to its first yield now, then a step a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// Position and rotation relative to the parent; a child moves with its parent.
    /// </summary>
    public class Transform : Component
    {
        internal List<Transform> Children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;

        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition; }
            set { _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, localScale);

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public int childCount => Children.Count;

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// A direct child by name, active or not.
        /// </summary>
        public Transform Find(string name)
        {
            return Children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        internal void SetParent(Transform value)
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }
            _parent = value;
            if (value != null)
            {
                value.Children.Add(this);
            }
        }

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Transform)base.CopyTo(owner);
            copy.Children = new List<Transform>();
            copy._parent = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }
}
