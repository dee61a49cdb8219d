// Stand-in for the Unity engine: objects, components and behaviours, with only the members that
// src/ and the start call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here, and any other original fails this cast.
            // Unity's Instantiate also copies a component together with its object.
            Transform source = ((GameObject)(Object)original).transform;
            return Instantiate(original, source.position, source.localRotation);
        }

        // Copies a prefab with its children and components; references inside it point at the copy.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy((GameObject)(Object)original, map);
            foreach (Component component in map.Values.OfType<Component>())
                Relink(component, map);
            copy.name = original.name + "(Clone)";
            copy.transform.parent = null;
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            Host.Enable(copy);
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            copy.components.Clear();
            foreach (Component component in source.components)
            {
                // The copy is shallow. Lists and other fields that are not Objects stay shared
                // with the prefab, and Relink swaps only single Object references and Object
                // arrays. Unity also gives the copy its own serialized lists.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.started = false;
                map[component] = clone;
                copy.components.Add(clone);
            }
            copy.transform = (Transform)map[source.transform];
            copy.transform.children = source.transform.children.Select(child => Copy(child.gameObject, map).transform).ToList();
            return copy;
        }

        static void Relink(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object reference && map.TryGetValue(reference, out Object copy))
                        field.SetValue(component, copy);
                    else if (value is Object[] array)
                    {
                        var copies = (Object[])array.Clone();
                        for (int i = 0; i < copies.Length; i++)
                            if (copies[i] != null && map.TryGetValue(copies[i], out copy))
                                copies[i] = copy;
                        field.SetValue(component, copies);
                    }
                }
        }

        // Takes an object or component out now, or after t seconds.
        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0)
            {
                Host.timers.Add(new Host.Timer { time = Time.time + t, action = () => Destroy(obj) });
                return;
            }
            // Destruction takes effect at once here and sends no OnDisable or OnDestroy. Unity
            // destroys after the current update loop and sends those messages.
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            else if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                Host.Remove(gameObject, true);
            }
        }

        // Active scene objects of that type, game objects or components.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.scene.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.Cast<Object>().Prepend(go)).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; internal set; }
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.scene.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            // Turning an object off sends no OnDisable in this stub, unlike Unity.
            activeSelf = value;
            if (value)
                Host.Enable(this);
            else if (GetComponent<Rigidbody2D>() is Rigidbody2D body)
            {
                body.velocity = new Vector2(0, 0);
                body.angularVelocity = 0;
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // Adding a RectTransform turns the object's Transform into one, as in Unity.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform rect)
            {
                Transform old = transform;
                rect.localPosition = old.localPosition;
                rect.children = old.children;
                rect.children.ForEach(child => child.parentTransform = rect);
                rect.parent = old.parent;
                old.parent = null;
                components.Remove(old);
                transform = rect;
            }
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root { get { return parent == null ? this : parent.root; } }

        public Vector3 position
        {
            // Parents add only their positions here. Their rotation and scale, which Unity
            // applies, are ignored.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Calls the method by name t seconds later.
        public void Invoke(string methodName, float time)
        {
            Host.timers.Add(new Host.Timer { time = Time.time + time, owner = this, method = methodName, action = () => Host.Send(this, methodName, true) });
        }

        public void CancelInvoke()
        {
            Host.timers.RemoveAll(timer => timer.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            Host.timers.RemoveAll(timer => timer.owner == this && timer.method == methodName);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    // The host's side of the stand-in: the start lays out the scene and steps the frame loop here.
    public static class Host
    {
        internal class Timer
        {
            public float time;
            public MonoBehaviour owner;
            public string method;
            public Action action;
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static bool running;

        public static void Clear()
        {
            scene.Clear();
            timers.Clear();
            Resources.prefabs.Clear();
            running = false;
            Time.time = 0;
        }

        // One frame: OnEnable for the first, Start, FixedUpdate, physics, Update, then due invokes.
        public static void Step(float deltaTime)
        {
            // Awake and LateUpdate are never sent in this stub, though Unity sends both.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (!running)
            {
                running = true;
                foreach (MonoBehaviour behaviour in Behaviours())
                    Send(behaviour, "OnEnable");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours())
                Send(behaviour, "FixedUpdate");
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Simulate(deltaTime);
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
                Send(behaviour, "Update");
            for (Timer due; (due = timers.Where(t => t.time <= Time.time).OrderBy(t => t.time).FirstOrDefault()) != null;)
            {
                timers.Remove(due);
                if (due.owner == null || !due.owner.destroyed)
                    due.action();
            }
            Input.touches = new Touch[0];
            Input.mouseButtonDown = Input.mouseButtonUp = false;
        }

        static MonoBehaviour[] Behaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>();
        }

        // The engine's messages are found by name, private ones too.
        internal static void Send(MonoBehaviour behaviour, string message, bool always = false)
        {
            if (!always && (behaviour.destroyed || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy))
                return;
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Enable(GameObject gameObject)
        {
            if (!running || !gameObject.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
                Send(behaviour, "OnEnable");
            foreach (Transform child in gameObject.transform.children.ToArray())
                Enable(child.gameObject);
        }

        internal static void Remove(GameObject gameObject, bool destroy)
        {
            scene.Remove(gameObject);
            if (destroy)
                gameObject.components.ForEach(component => component.destroyed = true);
            foreach (Transform child in gameObject.transform.children)
                Remove(child.gameObject, destroy);
        }
    }
}
