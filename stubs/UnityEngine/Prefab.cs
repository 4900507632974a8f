// Stand-in for the Unity engine's prefab assets and Instantiate. A prefab file holds one object a
// line, two spaces of indent a level: "Name Component Component field=value ...", where field=value
// sets a field of the component written before it (numbers, true/false, text, x,y,z). Instantiate
// copies the serialized fields as Unity does: public or [SerializeField] fields of plain, vector,
// enum, engine-object or array/list types; references inside the copied hierarchy point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Prefab
    {
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        internal static GameObject Parse(IEnumerable<string> lines)
        {
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                int level = (line.Length - line.TrimStart(' ').Length) / 2;
                string[] tokens = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                GameObject go = new GameObject(tokens[0], false);
                if (level > 0) go.transform.parent = levels[level - 1].transform;
                levels.RemoveRange(level, levels.Count - level);
                levels.Add(go);
                Component current = go.transform;
                foreach (string token in tokens.Skip(1))
                {
                    int eq = token.IndexOf('=');
                    if (eq < 0) current = go.GetComponent(FindType(token)) ?? go.AddComponent(FindType(token));
                    else SetField(current, token.Substring(0, eq), token.Substring(eq + 1));
                }
            }
            return levels[0];
        }

        private static Type FindType(string name)
        {
            Type type;
            if (!Types.TryGetValue(name, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                Types[name] = type;
            }
            return type;
        }

        private static void SetField(Component c, string name, string text)
        {
            FieldInfo field = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(c, ParseValue(field.FieldType, text));
        }

        private static object ParseValue(Type type, string text)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Vector3 vector = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
                return type == typeof(Vector3) ? (object)vector : (Vector2)vector;
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        internal static Object Instantiate(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            EngineHost.Batch(() =>
            {
                copy = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                if (place != null) place(copy.transform);
            });
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.activeSelf = source.activeSelf;
            if (parent != null) go.transform.parent = parent;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                // A component that another one required is there already; the k-th of a type maps to the k-th.
                int k = source.components.TakeWhile(x => !ReferenceEquals(x, c)).Count(x => x.GetType() == c.GetType());
                Component[] same = go.components.Where(x => x.GetType() == c.GetType()).ToArray();
                map[c] = k < same.Length ? same[k] : go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
                    if (serialized && Serializable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static bool Serializable(Type type)
        {
            // Arrays of arrays and lists of lists pass this check by recursion, though Unity does
            // not serialize them.
            if (type.IsArray) return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            // Unity also serializes fields whose type is a [Serializable] class or struct of the
            // game, such as tk2dFontChar[], and types like Rect or Color32; this stub copies none
            // of those, so on the clone they stay as its new component had them.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion) || type == typeof(Color);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object mapped;
            if (obj != null && map.TryGetValue(obj, out mapped)) return mapped;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
