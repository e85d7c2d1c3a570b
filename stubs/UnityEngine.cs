// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only what the game's scripts and the
// example host call. Engine.Frame runs one frame; Engine.Collide is the host's word that bodies meet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static readonly Vector2 zero = new(0, 0);
        public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + new Vector2(b.x - a.x, b.y - a.y) * t;
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static readonly Vector3 zero = new(0, 0), back = new(0, 0, -1), forward = new(0, 0, 1);
        public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator /(Vector3 v, float f) => v * (1 / f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    }

    public record struct Color(float r, float g, float b, float a = 1);
    public record struct Ray(Vector3 origin);
    public enum ForceMode2D { Force, Impulse }
    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Mathf
    {
        public static float Abs(float f) => MathF.Abs(f);
        public static float Cos(float f) => MathF.Cos(f);
    }

    public static class Time { public static float time, deltaTime, timeScale = 1; }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool down, up;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public class Object
    {
        internal bool destroyed;

        /// <summary>
        /// Takes effect at once and leaves child objects alive, unlike Unity, which destroys the
        /// object and its children after the current frame's updates.
        /// </summary>
        public static void Destroy(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(go);
        }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(transform = new RectTransform { gameObject = this });
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake runs here even on an inactive object, unlike Unity, which holds Awake back until
        /// the object first becomes active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Send(c, "Awake");
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Transform parent;
        public readonly List<Transform> children = new();
        Vector3 _angles;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public Vector3 eulerAngles { get => _angles; set => _angles = value with { z = (value.z % 360 + 360) % 360 }; }

        public void Rotate(Vector3 euler) => eulerAngles = _angles + euler;

        public void SetParent(Transform p)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        public void SetSiblingIndex(int i)
        {
            parent.children.Remove(this);
            parent.children.Insert(i, this);
        }
    }

    public class RectTransform : Transform { public Vector2 sizeDelta; }

    public record Coroutine(MonoBehaviour owner, IEnumerator routine);

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string method, float delay) => Engine.invokes.Add((this, method, Time.time + delay));
        public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.target == this && i.method == method);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            if (routine.MoveNext()) Engine.coroutines.Add(co);
            return co;
        }

        public void StopCoroutine(Coroutine co) => Engine.coroutines.Remove(co);
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
    }

    public class Camera : Component
    {
        public static Camera main;
        void Awake() => main = this;

        // Orthographic, one world unit a pixel of a 1080x1920 screen centred on the camera.
        public Ray ScreenPointToRay(Vector3 p) => new(transform.position + new Vector3(p.x - 540, p.y - 960));
    }

    public record Collision2D(GameObject gameObject);

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public float gravityScale = 1;
        internal GameObject restingOn;

        // Only impulses are applied.
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;

        internal void Step()
        {
            if (restingOn != null && velocity.y > 0)
            {
                Engine.SendAll(gameObject, "OnCollisionExit2D", new Collision2D(restingOn));
                restingOn = null;
            }
            if (restingOn == null) velocity += new Vector2(0, -9.81f * gravityScale * Time.deltaTime);
            transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public readonly EmissionModule emission = new();

        public void Play() { isPlaying = true; Console.WriteLine("[particles] " + name); }
        public void Stop() => isPlaying = false;
        public class EmissionModule { public bool enabled = true; }
    }

    public class CanvasGroup : Component { public float alpha = 1; public bool interactable = true; }
    public class AudioSource : Component { public void Play() => Console.WriteLine("[sound] " + name); }

    // The engine's own part, driven by the host.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new();
        internal static readonly List<Coroutine> coroutines = new();

        // Unloads the scene: every object is destroyed and time starts again.
        public static void Reset()
        {
            objects.ToList().ForEach(Object.Destroy);
            invokes.Clear();
            coroutines.Clear();
            DG.Tweening.Tween.all.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var body in objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).ToList())
            {
                if (body != null && body.simulated) body.Step();
            }
            foreach (var m in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!m.gameObject.activeInHierarchy) continue;
                if (!m.started) Send(m, "Start");
                m.started = true;
                Send(m, "Update");
            }
            for (int i; (i = invokes.FindIndex(v => v.due <= Time.time)) >= 0;)
            {
                var (target, method, _) = invokes[i];
                invokes.RemoveAt(i);
                Send(target, method);
            }
            foreach (var co in coroutines.ToList())
            {
                // The yielded value is ignored, so each yield waits exactly one frame, unlike
                // Unity, where an instruction such as WaitForSeconds holds the coroutine longer.
                if (coroutines.Contains(co) && !co.routine.MoveNext()) coroutines.Remove(co);
            }
            DG.Tweening.Tween.all.RemoveAll(t => t.Step(t.unscaled ? seconds : Time.deltaTime));
            Input.down = Input.up = false;
        }

        // A body falling onto a platform comes to rest on it.
        public static void Collide(Rigidbody2D body, GameObject other)
        {
            if (body.velocity.y <= 0 && other.CompareTag("Platform"))
            {
                body.velocity = Vector2.zero;
                body.restingOn = other;
            }
            SendAll(body.gameObject, "OnCollisionEnter2D", new Collision2D(other));
        }

        internal static void SendAll(GameObject g, string message, object arg) =>
            g.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, arg));

        internal static void Send(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; public Color color; }
    public class Image : Component { public Color color; }
    public class Button : Component { public bool interactable = true; }
}
