// Stand-in for the Unity engine: the members that the game's scripts call, plus Engine, which
// plays the frames (Start, Update, coroutines) that the real engine would run. Nothing is drawn:
// what the player would see or hear is printed on the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        // Itself first, then its children depth first.
        public T GetComponentInChildren<T>() where T : class
        {
            var found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).GetComponentInChildren<T>();
            return found;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform value)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent == null)
                return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    public class Animator : Behaviour
    {
        // What the animation shows now: the last trigger set.
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object
    {
        int samples, frequency;

        public float length => (float)samples / frequency;

        // A blank clip: silence of that many samples.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[audio] plays " + clip.name);
    }

    public class CanvasGroup : Behaviour
    {
        float value = 1;

        public float alpha { get => value; set => this.value = Math.Clamp(value, 0f, 1f); }
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Every frame lasts exactly 1/32 s, so 32 frames make a second and timeAsDouble counts
        /// only played frames. Unity measures both from the real clock.
        /// </summary>
        public static float deltaTime => 1f / 32;
        public static double timeAsDouble => frameCount * (double)deltaTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);

        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public enum FontStyle { Normal }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only prints and raises quitting, then returns to the caller and the program runs on.
        /// Unity's player ends the application.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("[app] quits");
            quitting?.Invoke();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; in Unity it labels the field in the Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    // Plays the engine's frames over the current scene, each Time.deltaTime long.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<(IEnumerator routine, double until)> waiting = new List<(IEnumerator, double)>();

        // The previous scene's objects and coroutines no longer run.
        public static void NewScene()
        {
            objects = new List<GameObject>();
            waiting = new List<(IEnumerator, double)>();
        }

        public static void Frame()
        {
            Time.frameCount++;
            var live = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (var behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in live.Where(b => b.gameObject.activeInHierarchy && b.enabled))
                Call(behaviour, "Update");
            foreach (var wait in waiting.ToList().Where(w => Time.timeAsDouble >= w.until))
            {
                waiting.Remove(wait);
                Resume(wait.routine);
            }
        }

        // Runs frames until that many simulated seconds have passed.
        public static void Advance(float seconds)
        {
            double until = Time.timeAsDouble + seconds;
            while (Time.timeAsDouble < until)
                Frame();
        }

        internal static void Resume(IEnumerator routine)
        {
            // Anything yielded other than WaitForSeconds, null included, counts as zero seconds,
            // so the routine resumes at the end of the current or the next Frame. Unity waits a
            // frame after null, and after a yielded routine it waits for that routine to finish.
            if (routine.MoveNext())
                waiting.Add((routine, Time.timeAsDouble + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static void Call(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(behaviour, null);
    }
}
