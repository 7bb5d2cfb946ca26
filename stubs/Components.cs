// Stand-in for Unity's built-in components as plain data: physics, meshes, animation, audio and
// the UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events). Nothing is simulated,
// drawn or heard; AudioSource prints what it plays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 centerOfMass;
        public Vector3 force;
        /// <summary>
        /// Forces only add up in the force field; Unity has no such field and applies each force to
        /// the body's velocity in its physics step.
        /// </summary>
        public void AddForce(Vector3 f) { force = force + f; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class WheelCollider : Collider
    {
        public float steerAngle;
        public float motorTorque;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    /// <summary>A contact with another object, as the program reports it.</summary>
    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
        public Transform transform { get { return gameObject.transform; } }

        public Collision(GameObject other, Vector3 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { normal = normal } };
        }
    }

    public class Mesh : Object { }
    public class Material : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class MeshFilter : Component { public Mesh mesh; }
    public class MeshRenderer : Component { public Material material; }

    /// <summary>Remembers the last trigger set and the last state played.</summary>
    public class Animator : Behaviour
    {
        public string lastTrigger, state;
        public void SetTrigger(string triggerName) { lastTrigger = triggerName; }
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float time;
        public bool loop;
        public bool playOnAwake = true;
        /// <summary>
        /// Stays true until Stop is called, however short the clip; in Unity it turns false when a
        /// clip that does not loop finishes.
        /// </summary>
        public bool isPlaying;

        /// <summary>On becoming active, after its object's scripts woke, it plays its clip if playOnAwake.</summary>
        internal void Activated()
        {
            if (playOnAwake && enabled && clip != null) Play();
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Sound " + (clip == null ? "(none)" : clip.name) + " volume " + volume.ToString("0.##"));
        }

        public void Stop() { isPlaying = false; }
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
    }

    public class CanvasGroup : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> persistent = new List<UnityAction>();
        private readonly List<UnityAction> runtime = new List<UnityAction>();

        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void RemoveAllListeners() { runtime.Clear(); }

        /// <summary>The scene's own wiring, as the inspector sets it; RemoveAllListeners leaves it.</summary>
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }

        public void Invoke()
        {
            foreach (var call in persistent.Concat(runtime).ToArray())
            {
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); } }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Nothing here reads interactable or raises onClick; Unity's Button invokes onClick on a
        /// click only while interactable.
        /// </summary>
        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
