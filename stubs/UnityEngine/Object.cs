// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour.
// A plain replacement written from the game's callers, not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Cloner.Clone(original);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
            {
                if (go is T found)
                {
                    return found;
                }
                var component = go.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool _activeSelf = true;
        private Transform _transform;

        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.BuildingAssets;
            _transform = AddComponent<Transform>();
            Engine.Register(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !isAsset && !destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        internal void InitActive(bool value)
        {
            _activeSelf = value;
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.ActivationChanged(this, activeInHierarchy);
            }
        }

        /// <summary>
        /// Compares the strings only, so a tag that was never defined just gives false, unlike
        /// Unity, which raises an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (!component.destroyed && component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy && !isAsset)
            {
                return default;
            }
            var found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (var child in _transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.Attach(this);
            components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>
        /// Matches the whole name only, so a name containing '/' finds nothing unless some object
        /// is named exactly that, unlike Unity, which walks such a name as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var primitive = new GameObject(type.ToString());
            // The cube mesh holds no vertices, unlike Unity's built-in cube mesh; the plane grid
            // of 11 by 11 vertices over 10 units matches Unity's plane.
            primitive.AddComponent<MeshFilter>().mesh = type == PrimitiveType.Plane ? Mesh.Grid(11, 10f) : Mesh.Cube();
            primitive.AddComponent<MeshRenderer>();
            var collider = type == PrimitiveType.Plane ? (Collider)primitive.AddComponent<MeshCollider>() : primitive.AddComponent<BoxCollider>();
            collider.size = type == PrimitiveType.Plane ? new Vector3(10, 0, 10) : Vector3.one;
            return primitive;
        }
    }

    /// <summary>
    /// Only two kinds, where Unity also offers Sphere, Capsule, Cylinder and Quad.
    /// </summary>
    public enum PrimitiveType
    {
        Cube,
        Plane
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
            name = owner.name;
        }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public bool CompareTag(string value)
        {
            return _gameObject.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Engine.EnabledChanged(this, value);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Engine.FindMethod(GetType(), methodName);
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutine(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            var routine = Delay(methodName, time);
            Engine.StartCoroutine(this, routine);
        }

        private IEnumerator Delay(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.FindMethod(GetType(), methodName).Invoke(this, null);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object waiting;
        internal int readyFrame;
        internal float readyTime;
        internal bool done;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent adds no required components, unlike Unity, which
        /// adds each type named by RequireComponent on the added class.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class FormerlySerializedAs : System.Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}
