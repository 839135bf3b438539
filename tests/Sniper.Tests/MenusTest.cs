using System;
using System.Reflection;
using UnityEngine;

namespace Sniper.Tests
{
    /// <summary>Builds the menus' objects as the scene holds them: inactive until their fields are set as the editor would.</summary>
    public abstract class MenusTest : EngineTest
    {
        protected static T Set<T>(T target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return target; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        protected static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(active);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }
    }
}
