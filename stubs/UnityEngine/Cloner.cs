// Stand-in for the Unity engine: Instantiate's deep copy of a hierarchy.
// A plain replacement written from the game's callers, not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Copies the hierarchy, names the copy "X(Clone)", gives it its own lists, arrays and tables, and points
        /// references into the original at their counterparts in the copy.
        /// </summary>
        public static GameObject Clone(GameObject original, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool buildingAssets = Engine.BuildingAssets;
            Engine.BuildingAssets = false;
            var clone = Copy(original, null, map);
            Engine.BuildingAssets = buildingAssets;
            foreach (var component in map.Values.OfType<Component>())
            {
                Remap(component, map);
            }
            clone.name = original.name + "(Clone)";
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            if (!Engine.Building)
            {
                foreach (var go in map.Values.OfType<GameObject>().ToList())
                {
                    Engine.Wake(go);
                }
            }
            return clone;
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, isStatic = source.isStatic };
            go.InitActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)component.ShallowCopy();
                copy.Attach(go);
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = false;
                    behaviour.started = false;
                }
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
            {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (var type = component.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field declared on the script's own classes is remapped here,
                    // private and unserialized ones included, whereas Unity's Instantiate carries
                    // over only serialized fields.
                    field.SetValue(component, Counterpart(field.GetValue(component), map));
                }
            }
        }

        private static object Counterpart(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out var copy) ? copy : obj;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Counterpart(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Counterpart(item, map));
                    }
                    return newList;
                case IDictionary table:
                    var newTable = (IDictionary)Activator.CreateInstance(table.GetType());
                    foreach (DictionaryEntry entry in table)
                    {
                        // Dictionaries are copied with their keys and values unchanged, not
                        // remapped. Unity does not serialize dictionaries, so its Instantiate does
                        // not carry their entries over at all.
                        newTable[entry.Key] = entry.Value;
                    }
                    return newTable;
                default:
                    return value;
            }
        }
    }
}
