// A plain stand-in for the Unity engine: what src/cs calls, and a frame for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeFieldAttribute : Attribute;
public class RangeAttribute(float min, float max) : Attribute;
public class RequireComponentAttribute(Type type) : Attribute;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 zero => new(0, 0);
    public static Vector2 up => new(0, 1);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) =>
        new(Mathf.SmoothDamp(current.x, target.x, ref currentVelocity.x, smoothTime),
            Mathf.SmoothDamp(current.y, target.y, ref currentVelocity.y, smoothTime),
            Mathf.SmoothDamp(current.z, target.z, ref currentVelocity.z, smoothTime));
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

    // A critically damped spring.
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
    {
        // Unlike Unity's SmoothDamp, this one takes no maximum speed and has no guard against
        // overshooting the target.
        float omega = 4 / smoothTime, change = current - target, decay = MathF.Exp(-omega * Time.deltaTime);
        float push = (currentVelocity + omega * change) * Time.deltaTime;
        currentVelocity = (currentVelocity - omega * push) * decay;
        return target + (change + push) * decay;
    }
}

public static class Random
{
    static System.Random random = new();

    public static Vector2 insideUnitCircle => Polar(MathF.Sqrt(random.NextSingle()), 2 * MathF.PI * random.NextSingle());
    static Vector2 Polar(float radius, float angle) => new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * radius;
}

public static class Time
{
    /// <summary>
    /// This is a constant step here. In Unity, deltaTime changes from frame to frame.
    /// </summary>
    public static float deltaTime = 0.02f;
}

public enum KeyCode
{
    Space,
    F
}

public static class Input
{
    public static Dictionary<string, float> axes = [];
    public static HashSet<KeyCode> keysDown = [];
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public static class Application
{
    public static Dictionary<string, Action> scenes = [];
    public static List<GameObject> objects = [];
    public static List<IEnumerator> coroutines = [];

    // Start runs once the scene is built.
    public static void LoadLevel(string name)
    {
        objects.Clear();
        coroutines.Clear();
        scenes[name]();
        objects.ForEach(o => o.SendMessage("Start"));
    }

    public static void Frame()
    {
        objects.ForEach(o => o.SendMessage("FixedUpdate"));
        foreach (Rigidbody2D body in objects.SelectMany(o => o.components).OfType<Rigidbody2D>())
        {
            body.velocity += new Vector2(0, -9.81f) * Time.deltaTime;
            body.transform.position += body.velocity * Time.deltaTime;
        }
        objects.ForEach(o => o.SendMessage("Update"));
        // Any yielded value, including WaitForSeconds, waits exactly one Frame here, while Unity
        // honours such wait instructions.
        coroutines.RemoveAll(routine => !routine.MoveNext());
    }
}

public class GameObject
{
    public string tag = "Untagged";
    public Transform transform;
    public List<Component> components = [];

    public GameObject(Transform parent = null)
    {
        transform = AddComponent<Transform>();
        transform.parent = parent;
        parent?.children.Add(transform);
        Application.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        components.Add(new T { gameObject = this });
        return (T)components[^1];
    }

    public void SendMessage(string methodName, object value = null)
    {
        foreach (Component component in components)
        {
            // Only non-public instance methods are found, and a message no component takes passes
            // silently. Unity also calls public methods and by default logs an error when nothing
            // receives the message.
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);
            method?.Invoke(component, method.GetParameters().Length == 0 ? null : [value]);
        }
    }
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();

    public T GetComponentInChildren<T>() where T : class => transform.children.Aggregate(GetComponent<T>(), (found, child) => found ?? child.GetComponentInChildren<T>());
}

public class Transform : Component
{
    public Transform parent;
    public List<Transform> children = [];
    public Vector3 localPosition, localScale = Vector3.one;

    // No rotation or scale.
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : new(value.x - parent.position.x, value.y - parent.position.y, value.z - parent.position.z);
    }
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            Application.coroutines.Add(routine);
        }
    }
}

public class Collider2D : Component
{
    public bool enabled = true;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public bool freezeRotation;

    // Unit mass, over this frame.
    public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
}

public class SpriteRenderer : Component
{
    public bool flipX;
}

public class Animator : Component
{
    public string state = "";
    public Dictionary<string, object> parameters = [];
    public bool GetBool(string name) => parameters.GetValueOrDefault(name) is true;
    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state);
}

public struct AnimatorStateInfo(string state)
{
    public bool IsName(string name) => name == state;
}

// Orthographic; z is the distance in front of it.
public class Camera : Component
{
    public float orthographicSize = 5;
    public int pixelWidth = 800, pixelHeight = 600;

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        float unit = 2 * orthographicSize / pixelHeight;
        return transform.position + new Vector3((position.x - pixelWidth / 2f) * unit, (position.y - pixelHeight / 2f) * unit, position.z);
    }
}
