// Stand-in for UnityEngine, the engine that hosts the game: only the members that src/, the
// example and the tests call, plus a frame loop of its own (FrameLoop). Sound and drawing are not
// rebuilt (AudioSource.Play and Debug.DrawLine do nothing); contacts are reported by the example.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 down => new Vector3(0, -1, 0);
    /// <summary>
    /// Any index other than 0 or 1 gives z here; Unity throws IndexOutOfRangeException outside 0 to
    /// 2.
    /// </summary>
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    internal static Quaternion AngleAxis(float degrees, Vector3 axis)
    {
        axis = axis.normalized;
        float h = degrees * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
        return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
    }
    /// <summary>Turns z degrees about z, then x about x, then y about y, as the engine does.</summary>
    public static Quaternion Euler(Vector3 e) =>
        AngleAxis(e.y, new Vector3(0, 1, 0)) * AngleAxis(e.x, new Vector3(1, 0, 0)) * AngleAxis(e.z, new Vector3(0, 0, 1));
    internal Quaternion inverse => new Quaternion(-x, -y, -z, w);
    public Vector3 eulerAngles
    {
        get
        {
            float m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y), m12 = 2 * (y * z - w * x);
            float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
            return new Vector3(Wrap(Math.Asin(Math.Clamp(-m12, -1, 1))), Wrap(Math.Atan2(m02, m22)), Wrap(Math.Atan2(m10, m11)));
        }
    }
    static float Wrap(double radians) => (float)((radians * Mathf.Rad2Deg + 360) % 360);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        var t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }
}

public static class Mathf
{
    public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float MoveTowards(float current, float target, float maxDelta) =>
        Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    /// <summary>
    /// The result runs from -180 up to but not including 180, so a gap of exactly 180 gives -180,
    /// where Unity gives 180.
    /// </summary>
    public static float DeltaAngle(float current, float target) => ((target - current) % 360 + 540) % 360 - 180;
}

public static class Time
{
    /// <summary>
    /// Always 0.02 here, in Update as well as FixedUpdate, whereas Unity gives the frame's own time
    /// in Update.
    /// </summary>
    public static readonly float deltaTime = 0.02f;
}

public static class Input
{
    internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    /// <summary>
    /// An axis never set reads 0 here, where Unity throws for an axis that is not set up; the value
    /// also comes back unsmoothed.
    /// </summary>
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
    /// <summary>The stand-in's own: the example plays the sticks through it.</summary>
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
}

public struct Color
{
    public static Color red, green;
}

public static class Debug
{
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public class SerializeField : Attribute { }

public class Object
{
    public string name;
    /// <summary>A new object named after the original, with its tag, at the given pose.</summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var source = (GameObject)original;
        // Only a bare object with a name and tag is made here; Unity also copies the original's
        // components and children.
        var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }
}

public class GameObject : Object
{
    /// <summary>
    /// Any string can be set as a tag here, where Unity throws for a tag that is not defined.
    /// </summary>
    public string tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new List<Component>();
    public bool activeSelf { get; private set; } = true;
    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        FrameLoop.objects.Add(this);
    }
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new()
    {
        // Unity calls Awake and OnEnable as a behaviour is added; neither is ever called here.
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    /// <summary>Calls the named method, private ones included, on each behaviour of this object.</summary>
    public void SendMessage(string methodName, object value)
    {
        foreach (var b in components.OfType<MonoBehaviour>().ToList())
            b.Call(methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() =>
        gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal void Call(string methodName, params object[] args)
    {
        // Only the object's activity is checked; Unity also skips Start, Update and FixedUpdate on
        // a behaviour whose enabled is false.
        if (gameObject.activeInHierarchy)
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }
    public void Invoke(string methodName, float time) => FrameLoop.invokes.Add((this, methodName, FrameLoop.time + time));
}

public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    Quaternion localRotation = new Quaternion(0, 0, 0, 1);
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    /// <summary>Setting the parent keeps the world pose.</summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            var p = position; var r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = p; rotation = r;
        }
    }
    public Vector3 position
    {
        // The parent's scale is ignored here; Unity scales localPosition by it.
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
    }
    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : parent.rotation.inverse * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public Vector3 up => rotation * new Vector3(0, 1, 0);
    public Transform root => parent == null ? this : parent.root;
    public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    public bool IsChildOf(Transform parent) => this == parent || (this.parent != null && this.parent.IsChildOf(parent));
    public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
}

public enum ForceMode { Acceleration, Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public bool useGravity = true;
    public float mass = 1;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
    public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);
    /// <summary>
    /// An impulse torque is divided by mass here, where Unity divides it by the inertia tensor.
    /// </summary>
    Vector3 Change(Vector3 v, ForceMode mode) => mode == ForceMode.Impulse ? v * (1 / mass) : v * Time.deltaTime;
    /// <summary>One step: gravity, then velocity into position, stopping on a collider below.</summary>
    internal void Move()
    {
        if (useGravity)
            velocity.y -= 9.81f * Time.deltaTime;
        var step = velocity * Time.deltaTime;
        if (step.y < 0 && Physics.Raycast(transform.position, Vector3.down, out var hit, -step.y))
        {
            step.y = hit.point.y - transform.position.y;
            velocity.y = 0;
        }
        transform.position += step;
        var turn = angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;
        if (turn > 0)
            transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
    }
}

/// <summary>A box at its transform's position, sized by its localScale.</summary>
public class Collider : Behaviour { }

public class MeshCollider : Collider
{
    public bool convex;
}

public class WheelCollider : Collider { }

public struct WheelFrictionCurve { }

public struct RaycastHit
{
    public Vector3 point;
}

public static class Physics
{
    /// <summary>The nearest enabled collider of an active object on the ray, leaving out any that
    /// holds the ray's start.</summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        float nearest = float.MaxValue;
        foreach (var c in FrameLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()))
        {
            if (!c.enabled)
                continue;
            Vector3 centre = c.transform.position, size = c.transform.localScale;
            float from = 0, to = maxDistance;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float low = centre[i] - Math.Abs(size[i]) / 2, high = centre[i] + Math.Abs(size[i]) / 2;
                inside &= origin[i] > low && origin[i] < high;
                if (direction[i] == 0)
                {
                    if (origin[i] < low || origin[i] > high)
                        to = -1;
                    continue;
                }
                float a = (low - origin[i]) / direction[i], b = (high - origin[i]) / direction[i];
                from = Math.Max(from, Math.Min(a, b));
                to = Math.Min(to, Math.Max(a, b));
            }
            if (!inside && from <= to && from < nearest)
            {
                nearest = from;
                hitInfo.point = origin + direction * from;
            }
        }
        return nearest < float.MaxValue;
    }
}

public class Collision
{
    public GameObject gameObject;
    public ContactPoint[] contacts;
}

public struct ContactPoint
{
    public Collider thisCollider;
    public Vector3 point;
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1, pitch = 1, spatialBlend;
    public bool loop;
    public void Play() { }
}

/// <summary>
/// The stand-in's own frame loop (the engine has no such call): fixed steps of Time.deltaTime,
/// each calling Start once on new behaviours of active objects, then FixedUpdate, moving the
/// rigidbodies, running the Invokes that are due, then Update, then the tweens.
/// </summary>
public static class FrameLoop
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
    static int steps;
    internal static float time => steps * Time.deltaTime;

    /// <summary>Empties the scene, the pending Invokes, the tweens and the sticks.</summary>
    public static void NewScene()
    {
        objects.Clear();
        invokes.Clear();
        DG.Tweening.Tweener.all.Clear();
        Input.axes.Clear();
        steps = 0;
    }

    public static void Run(float seconds)
    {
        for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
            Step();
    }

    static void Step()
    {
        foreach (var b in Behaviours().Where(b => !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        foreach (var b in Behaviours())
            b.Call("FixedUpdate");
        foreach (var o in objects.Where(o => o.activeInHierarchy).ToList())
            o.GetComponent<Rigidbody>()?.Move();
        steps++;
        foreach (var i in invokes.Where(i => i.due <= time + Time.deltaTime / 2).ToList())
        {
            invokes.Remove(i);
            i.behaviour.Call(i.method);
        }
        foreach (var b in Behaviours())
            b.Call("Update");
        DG.Tweening.Tweener.Step(Time.deltaTime);
    }

    static List<MonoBehaviour> Behaviours() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
}
