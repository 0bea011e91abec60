// Stand-in for the Unity engine: the Transform hierarchy (world and local pose).
// A plain replacement written from the game's callers, not Unity itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public bool hasChanged { get; set; } = true;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Vector3 localPosition
        {
            get => _localPosition;
            set
            {
                _localPosition = value;
                hasChanged = true;
            }
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set
            {
                _localRotation = value.Normalized();
                hasChanged = true;
            }
        }

        public Vector3 localScale
        {
            get => _localScale;
            set
            {
                _localScale = value;
                hasChanged = true;
            }
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value.Normalized();
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// Always keeps the world pose, which is Unity's default; there is no overload taking
        /// worldPositionStays.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
            var parentScale = _parent == null ? Vector3.one : _parent.lossyScale;
            localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
            var unrotated = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(unrotated.x / _localScale.x, unrotated.y / _localScale.y, unrotated.z / _localScale.z);
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the List's ArgumentOutOfRangeException, where Unity
            // throws a UnityException saying the child is out of bounds.
            return children[index];
        }

        /// <summary>Finds a descendant by a path of child names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void Translate(float x, float y, float z)
        {
            position += rotation * new Vector3(x, y, z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 0)
            {
                rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }
    }
}
