// Stand-in for the Unity engine's object model: objects, game objects, components and scripts.
// Not the engine itself; Engine.cs beside it calls the scripts the way the engine's loop does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal float destroyAt = float.PositiveInfinity;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        // Takes effect at the end of the step, as the engine's does at the end of the frame.
        public static void Destroy(Object obj, float t = 0)
        {
            obj.destroyAt = Math.Min(obj.destroyAt, Time.time + t);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Copies only this object's own components, shallowly, and not its children; Unity's
            // Instantiate copies the whole hierarchy.
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.Add(clone);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>())
            {
                if (!components.Any(c => require.type.IsInstanceOfType(c)))
                {
                    AddComponent(require.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Add(component);
            return component;
        }

        internal void Add(Component component)
        {
            components.Add(component);
            if (component is MonoBehaviour)
            {
                // Awake runs on adding, even to an inactive object; Unity waits until the object
                // is first active.
                Engine.Call(component, "Awake");
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, object value)
        {
            // Nothing happens when no script has the method; Unity's SendMessage by default logs
            // an error then.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(script, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            // Includes inactive descendants, which Unity's GetComponentsInChildren(Type) leaves
            // out by default.
            return transform.Descendants().SelectMany(t => t.gameObject.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world value: moving a parent leaves its children where they are, whereas Unity
        /// moves children with their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal IEnumerable<Transform> Descendants()
        {
            return new[] { this }.Concat(children.SelectMany(c => c.Descendants()));
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine started = new Engine.Routine { owner = this, body = routine };
            Engine.routines.Add(started);
            Engine.Resume(started);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.routines.RemoveAll(r => r.body == routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Routine { owner = this, method = methodName, due = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(r => r.owner == this && r.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
