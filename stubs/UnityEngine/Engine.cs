// Stand-in for the Unity engine (not Unity's code): the frame loop that plays a scene, and the engine's
// services that the game's scripts call. Everything that Unity would draw is printed, one line each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float step = 0.02f; //Fixed frame time (seconds)

        internal static readonly List<GameObject> scene = new List<GameObject>(); //In creation order
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static int? levelToLoad;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Action build;
        static int frame, levelFrame;

        public static void Load(Action buildScene) //Starts the clock at 0 and builds the scene; a level load builds it again
        {
            build = buildScene;
            frame = 0;
            LoadScene();
        }

        public static GameObject Prefab(GameObject asset) //Keeps an object out of the scene, as a prefab asset is
        {
            scene.Remove(asset);
            return asset;
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / step); frames > 0; frames--)
            {
                Frame();
            }
        }

        public static void Stop() //Play stops, or the level unloads: every object leaves the scene
        {
            scene.ToList().ForEach(Leave);
        }

        static void LoadScene()
        {
            Stop();
            destroyed.Clear();
            touching.Clear();
            levelToLoad = null;
            levelFrame = frame;
            build();
        }

        static void Frame()
        {
            frame++;
            // Every frame lasts exactly 0.02 s here, unlike Unity, where deltaTime follows the
            // real frame time.
            Time.deltaTime = step;
            Time.time = frame * step;
            Time.timeSinceLevelLoad = (frame - levelFrame) * step;

            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            Contacts();
            // OnDrawGizmos runs every frame here, unlike Unity, which calls it only for drawing in
            // the editor.
            foreach (string message in new[] { "Update", "OnGUI", "OnDrawGizmos" })
            {
                Scripts().ForEach(script =>
                {
                    Gizmos.color = Color.white; //Each script draws in white until it sets a colour
                    Send(script, message);
                });
            }

            destroyed.Distinct().ToList().ForEach(Leave);
            destroyed.Clear();
            if (levelToLoad != null)
            {
                LoadScene();
            }
        }

        static void Leave(GameObject gameObject) //Its scripts get OnDestroy, then it is gone
        {
            SendAll(gameObject, "OnDestroy");
            gameObject.destroyed = true;
            scene.Remove(gameObject);
        }

        static List<MonoBehaviour> Scripts() => scene.Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>
        /// Contacts need no Rigidbody here, unlike Unity, which sends these messages only when one
        /// of the pair has a Rigidbody.
        /// </summary>
        static void Contacts() //Spheres of radius 0.5: touching when their centres are closer than 1
        {
            List<Collider> colliders = scene.Where(g => g.active).SelectMany(g => g.components.OfType<Collider>()).ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.transform.position - b.transform.position).magnitude >= 1)
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b))) //Once per touch
                    {
                        bool trigger = a.isTrigger || b.isTrigger;
                        SendAll(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision { collider = b });
                        SendAll(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision { collider = a });
                    }
                }
            }
        }

        static void SendAll(GameObject gameObject, string message, params object[] arguments)
        {
            gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(script => Send(script, message, arguments));
        }

        static void Send(MonoBehaviour script, string message, params object[] arguments) //Calls the script's method of that name, if it has one
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || !script.gameObject.active)
            {
                return;
            }
            try
            {
                method.Invoke(script, arguments);
            }
            catch (TargetInvocationException e) //Printed, and the frame goes on
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Application
    {
        public static void LoadLevel(int index) //The scene is built again at the end of the frame
        {
            Console.WriteLine("Application.LoadLevel(" + index + ")");
            Engine.levelToLoad = index;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine("Gizmos.DrawLine " + from + " " + to + " " + color);
        public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine("Gizmos.DrawWireSphere " + center + " " + radius + " " + color);
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) => Console.WriteLine("GUI.Box " + text.Replace("\n", " "));
    }
}
