// Stand-in for the Unity engine: only what src/ calls, and what a host needs to set a scene up.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public float destroyAt = float.PositiveInfinity;

    /// <summary>
    /// Only records when the object stops counting as alive; it stays in GameObject.scene and its
    /// components still work, whereas Unity removes it after the delay.
    /// </summary>
    public static void Destroy(Object obj, float t) => obj.destroyAt = Time.time + t;

    public static implicit operator bool(Object obj) => obj != null && Time.time < obj.destroyAt;
}

public class GameObject : Object
{
    public static List<GameObject> scene = new List<GameObject>();
    public string tag;
    public Transform transform = new Transform();
    public List<Component> components = new List<Component>();

    public GameObject() => scene.Add(this);

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

    public static GameObject FindWithTag(string tag) => scene.Find(g => g && g.tag == tag);
}

public enum SendMessageOptions { DontRequireReceiver }

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
    public ParticleEmitter particleEmitter => (ParticleEmitter)GetComponent(typeof(ParticleEmitter));

    public Component GetComponent(Type type) => gameObject.GetComponent(type);

    public void SendMessage(string name, object value, SendMessageOptions options)
    {
        foreach (Component component in gameObject.components)
        {
            // Only public methods are found and the options argument is ignored; Unity also calls
            // non-public methods of MonoBehaviours.
            component.GetType().GetMethod(name)?.Invoke(component, new object[] { value });
        }
    }
}

public class MonoBehaviour : Component { }

public class Transform
{
    public Vector3 position;
    public Vector3 localPosition;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

    public static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 d = a - b;
        return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
}

public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);

    public Vector3 ClosestPointOnBounds(Vector3 p)
    {
        Vector3 c = transform.position;
        return new Vector3(Clamp(p.x, c.x, size.x), Clamp(p.y, c.y, size.y), Clamp(p.z, c.z, size.z));
    }

    private static float Clamp(float p, float centre, float size) => Math.Clamp(p, centre - size / 2, centre + size / 2);
}

public class CharacterController : Collider
{
    public float height;
    public Vector3 center;
}

public static class Physics
{
    public static Collider[] OverlapSphere(Vector3 center, float radius) =>
        GameObject.scene.Where(g => g).SelectMany(g => g.components).OfType<Collider>()
            .Where(c => Vector3.Distance(c.ClosestPointOnBounds(center), center) <= radius).ToArray();
}

public class Rigidbody : Component
{
    public Vector3 velocity;

    public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
    {
        float distance = Vector3.Distance(transform.position, position);
        if (distance > 0)
        {
            // The upwards modifier and mass are ignored and velocity changes at once, unlike
            // Unity, which applies the force during its physics step.
            velocity = velocity + (transform.position - position) * (force * (1 - Mathf.Clamp01(distance / radius)) / distance);
        }
    }
}

public class ParticleEmitter : Component
{
    public bool emit;
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time
{
    public static float time, deltaTime;
}

public static class Input
{
    public static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();

    public static bool GetKey(string name) => held.Contains(name);

    public static bool GetButtonDown(string name) => pressed.Contains(name);
}
