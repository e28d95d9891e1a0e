// Stand-in for the Unity engine's player loop and clock. Engine.Step plays one frame in the
// engine's order; the example and the tests build the scene in code and call it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Routine> invokes = new List<Routine>();

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // Steps of float seconds add up with rounding, so a wait is over within a tenth of a millisecond.
        internal static bool Due(float time)
        {
            return time <= Time.time + 1e-4f;
        }

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                // Start's return value is dropped, so a Start written as an IEnumerator never runs
                // its body here, whereas Unity runs such a Start as a coroutine.
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in Scripts())
            {
                Call(script, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                // A routine on an inactive object is only skipped and resumes once the object is
                // active again; Unity stops an object's coroutines when it is deactivated.
                if (Due(routine.due) && routines.Contains(routine) && routine.owner.gameObject.activeInHierarchy)
                {
                    Resume(routine);
                }
            }
            foreach (Routine invoke in invokes.Where(i => Due(i.due)).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.owner, invoke.method);
            }
            foreach (AI.NavMeshAgent agent in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<AI.NavMeshAgent>()).ToList())
            {
                if (agent.enabled) agent.Walk(seconds);
            }
            DestroyDue();
        }

        public static void Reset()
        {
            foreach (GameObject obj in objects.Where(o => o.transform.parent == null).ToList())
            {
                Remove(obj);
            }
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Random.generator = new System.Random(1);
        }

        static List<MonoBehaviour> Scripts()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(s => s.enabled).ToList();
        }

        internal static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.due = Time.time + (wait == null ? 0 : wait.seconds);
        }

        internal static void Call(Component script, string method, params object[] args)
        {
            MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) return;
            try
            {
                info.Invoke(script, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static void DestroyDue()
        {
            foreach (GameObject obj in objects.ToList())
            {
                if (obj.destroyed) continue;
                if (Due(obj.destroyAt))
                {
                    Remove(obj);
                    continue;
                }
                foreach (Component component in obj.components.Where(c => Due(c.destroyAt)).ToList())
                {
                    Remove(component);
                }
            }
        }

        static void Remove(GameObject obj)
        {
            foreach (Transform child in obj.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            foreach (Component component in obj.components.ToList())
            {
                Remove(component);
            }
            obj.destroyed = true;
            objects.Remove(obj);
        }

        static void Remove(Component component)
        {
            component.destroyed = true;
            component.gameObject.components.Remove(component);
            if (component is MonoBehaviour)
            {
                routines.RemoveAll(r => r.owner == component);
                invokes.RemoveAll(r => r.owner == component);
                Call(component, "OnDestroy");
            }
        }
    }
}
