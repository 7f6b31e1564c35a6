// Stand-in for the Unity engine's player loop: loads a scene built in code, runs Unity's lifecycle messages
// (Awake and OnEnable on activation, Start before the first update, FixedUpdate, Update, OnDisable,
// OnDestroy at the end of the frame) and steps frames at a fixed 0.02 s. This class is the host's entry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(Object target, float time)> doomed = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;

        /// <summary>Drops the old scene, runs build (every object it makes exists before the first Awake), then wakes the scene.</summary>
        public static void LoadScene(Action build)
        {
            foreach (var go in objects)
                foreach (var target in go.components.Append<Object>(go))
                    target.destroyed = true;
            objects.Clear();
            doomed.Clear();
            Time.time = 0f;
            Random.InitState(0);
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var go in objects.ToArray())
                if (go.InScene && go.activeInHierarchy)
                    foreach (var component in go.components.ToArray())
                        Activate(component);
        }

        /// <summary>Marks an object made while loading as a prefab: it stays out of the scene and is only copied.</summary>
        public static T Prefab<T>(T asset) where T : Object
        {
            (asset as GameObject ?? (asset as Component).gameObject).isAsset = true;
            return asset;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Starts();
            // Exactly one FixedUpdate runs per frame here, with the same fixed step, while Unity
            // runs it zero or several times a frame depending on the time that has passed.
            Each("FixedUpdate");
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                body.Step(Time.fixedDeltaTime);
            Starts();
            // This loop sends no LateUpdate, which Unity sends to every enabled behaviour after
            // Update.
            Each("Update");
            foreach (var entry in doomed.Where(d => d.time <= Time.time).ToArray())
            {
                doomed.Remove(entry);
                DestroyNow(entry.target);
            }
        }


        private static MonoBehaviour[] Live() => objects.Where(g => g.InScene && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabledCalled).ToArray();

        private static void Starts()
        {
            foreach (var behaviour in Live())
                if (!behaviour.started && behaviour.enabledCalled)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
        }

        private static void Each(string message)
        {
            foreach (var behaviour in Live())
                if (behaviour.started && behaviour.enabledCalled)
                    Call(behaviour, message);
        }

        internal static void Activate(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || behaviour.destroyed)
                return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enabledCalled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
            {
                behaviour.enabledCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static void Added(Component component)
        {
            if (!loading && component.gameObject.InScene && component.gameObject.activeInHierarchy)
                Activate(component);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (loading || !behaviour.gameObject.InScene || !behaviour.gameObject.activeInHierarchy)
                return;
            if (behaviour.enabled)
                Activate(behaviour);
            else
                Deactivate(behaviour);
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (loading || !go.InScene)
                return;
            bool active = go.activeInHierarchy;
            foreach (var component in go.Tree(false).SelectMany(g => g.components).ToArray())
                if (active)
                    Activate(component);
                else
                    Deactivate(component);
        }

        internal static void Destroy(Object target, float delay) => doomed.Add((target, Time.time + delay));

        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            var tree = target is GameObject go ? go.Tree().ToArray() : new GameObject[0];
            var components = target is Component single ? new[] { single } : tree.SelectMany(g => g.components).ToArray();
            foreach (var component in components)
                Deactivate(component);
            foreach (var component in components)
                if (component.awoken)
                    Call(component, "OnDestroy");
            if (target is Component removed)
                removed.gameObject.components.Remove(removed);
            else
                ((GameObject)target).transform.SetParent(null, false);
            foreach (var dead in components.Concat<Object>(tree))
                dead.destroyed = true;
            objects.RemoveAll(g => g.destroyed);
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>())
                Remap(component, map);
            copy.transform.SetParent(parent, false);
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            if (!loading && copy.InScene && copy.activeInHierarchy)
                foreach (var component in copy.Tree(false).SelectMany(g => g.components).ToArray())
                    Activate(component);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = component.Copy();
                clone.gameObject = copy;
                clone.awoken = clone.enabledCalled = clone.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // References into the copied hierarchy point at the copies; each renderer gets its own material.
        private static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(component);
                    // Here a Material field of a copied component gets a new Material, so a copy
                    // that sets sharedMaterial.color changes only itself; Unity's Instantiate
                    // leaves the copies on the same shared material, so such a change shows on all
                    // of them.
                    if (value is Object reference && map.TryGetValue(reference, out var mapped))
                        field.SetValue(component, mapped);
                    else if (value is Material material)
                        field.SetValue(component, new Material(material));
                }
        }

        internal static void Send(IEnumerable<GameObject> targets, string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (var behaviour in targets.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                received |= Call(behaviour, methodName);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Like Unity, an exception in a message is logged and the frame goes on.
        private static bool Call(Component component, string methodName)
        {
            var type = component.GetType();
            if (!methods.TryGetValue((type, methodName), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, methodName)] = method;
            }
            if (method == null)
                return false;
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
