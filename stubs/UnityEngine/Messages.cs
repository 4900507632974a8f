// Stand-in for the Unity engine's message dispatch: a message finds a method of that name on the
// script's class or, where it has none, on its base classes, whatever its access, and passes the
// argument when the method takes one. An exception in a script is logged and the engine goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> Found = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        private static MethodInfo Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo method;
            if (Found.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && (method == null || m.GetParameters().Length == 1)) method = m;
                }
            }
            return Found[key] = method;
        }

        /// <summary>Calls the method if the script has it; false when it has none.</summary>
        internal static bool Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return false;
            ParameterInfo[] parameters = method.GetParameters();
            Guard(() =>
            {
                method.Invoke(target, parameters.Length == 0 ? null : new[] { Convert(arg, parameters[0].ParameterType) });
                return true;
            });
            return true;
        }

        private static object Convert(object arg, Type type)
        {
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg)) return arg;
            if (type.IsEnum) return arg is string ? Enum.Parse(type, (string)arg, true) : Enum.ToObject(type, arg);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static bool Guard(Func<bool> step)
        {
            try
            {
                return step();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
                return false;
            }
        }
    }
}
