// Stand-in for the Unity engine, not the engine: objects, components, the transform hierarchy and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value ?? ""; }

        // A destroyed object counts as null, as in the engine.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (!a || !b) ? (!a && !b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && !this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var copy = EngineHost.Copy(source);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            EngineHost.AwakeAll(copy);
            return original is GameObject ? copy : copy.GetComponent(original.GetType().Name);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) EngineHost.destroys.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Transform()) { }
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
            Attach(transform);
            EngineHost.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored here, while Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get => objectTag; set => objectTag = value; }
        public int layer;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy) EngineHost.AwakeAll(this);
        }

        public T GetComponent<T>() where T : Component => (T)components.FirstOrDefault(c => c is T);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Serializer.Fill(component, 0);
            Attach(component);
            if (activeInHierarchy) EngineHost.AwakeAll(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        /// <summary>
        /// The name is compared whole, so "A/B" matches only an object literally named that,
        /// whereas Unity reads a slash as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        /// <summary>
        /// An unknown tag simply finds nothing here, where Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => EngineHost.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);

        // Host: delivers an event to every script on the object.
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray()) EngineHost.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
        public T[] GetComponents<T>() where T : Component => owner.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain flag: changing it calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 scale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, scale) : scale;

        public Vector3 position
        {
            get => parent ? parent.rotation * Vector3.Scale(parent.lossyScale, localPos) + parent.position : localPos;
            set => localPos = parent ? parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRot : localRot;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                scale = value ? Vector3.Scale(s, Inverse(value.lossyScale)) : s;
                if (gameObject.activeInHierarchy) EngineHost.AwakeAll(gameObject);
            }
        }

        static Vector3 Inverse(Vector3 v) => new Vector3(1 / v.x, 1 / v.y, 1 / v.z);
        public Vector3 InverseTransformPoint(Vector3 p) => Vector3.Scale(Quaternion.Inverse(rotation) * (p - position), Inverse(lossyScale));
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    // What the engine's serializer gives a component added to a scene: new instances for null
    // [Serializable] class fields, "" for null strings and empty arrays for null arrays.
    static class Serializer
    {
        internal static void Fill(object target, int depth)
        {
            if (depth > 6) return;
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    var fieldType = field.FieldType;
                    var value = field.GetValue(target);
                    if (fieldType == typeof(string)) { if (value == null) field.SetValue(target, ""); }
                    else if (fieldType.IsArray) { if (value == null) field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0)); }
                    else if (fieldType.IsClass && Attribute.IsDefined(fieldType, typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        if (value == null) field.SetValue(target, value = Activator.CreateInstance(fieldType));
                        Fill(value, depth + 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// These attribute constructors drop their arguments, whereas Unity keeps them in public fields
    /// such as RangeAttribute's min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    /// <summary>
    /// This is only a marker here: AddComponent never adds the required type, which Unity adds
    /// automatically.
    /// </summary>
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    public class DisallowMultipleComponent : Attribute { }
    public class SelectionBase : Attribute { }
}
