// Stand-in for the Unity engine's object model (not the engine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with Unity's rules that the game's scripts rely on
// (destroyed objects compare equal to null, Destroy at the end of the frame, Instantiate clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal readonly int id = ++s_NextId;
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { if (!(obj is null)) Engine.pendingDestroy.Add(obj); }

        /// <summary>
        /// Here a child object marks its whole root as kept, whereas Unity applies this only to
        /// root objects or their components and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Engine.Clone(original, parent, true, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, prefab;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
            if (was && !value) Engine.StopRoutines(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(UI.Graphic).IsAssignableFrom(type)) UseRectTransform();
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (Engine.building == 0 && !prefab && activeInHierarchy && c is MonoBehaviour m) Engine.WakeOne(m);
            return c;
        }

        internal void UseRectTransform()
        {
            if (transform is RectTransform) return;
            Transform old = transform;
            var r = new RectTransform { gameObject = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            r.p = old.p;
            if (!(old.p is null)) old.p.children[old.p.children.IndexOf(old)] = r;
            foreach (Transform c in old.children) c.p = r;
            r.children.AddRange(old.children);
            components[components.IndexOf(old)] = r;
            transform = r;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        /// <summary>An active object by name, or by a path of names such as "Player/Meshes/Casco".</summary>
        public static GameObject Find(string name)
        {
            // A leading "/" makes the first name empty here, so it does not mean "start at a root
            // object" as it does in Unity.
            string[] path = name.Split('/');
            foreach (GameObject g in Engine.ActiveObjects())
            {
                if (g.name != path[0]) continue;
                Transform t = g.transform;
                for (int i = 1; i < path.Length && !(t is null); i++)
                    t = t.children.FirstOrDefault(c => c.name == path[i] && c.gameObject.activeInHierarchy);
                if (!(t is null)) return t.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.ActiveObjects().Where(g => g.tag == tag).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
                if (m.enabled) Engine.Send(m, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        /// <summary>Runs this script's method of that name as a coroutine, which StopCoroutine(name) can stop.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);
        }
        /// <summary>Stops this script's coroutines started by that method name.</summary>
        public void StopCoroutine(string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName); }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return p; } set { SetParent(value, true); } }
        public Transform root { get { return p is null ? this : p.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            // Only world position and rotation are restored; localScale is left as it was, whereas
            // Unity also changes it so the world scale stays the same.
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (!(p is null)) p.children.Remove(this);
            p = newParent;
            if (!(p is null)) p.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 position
        {
            get { return p is null ? localPosition : p.TransformPoint(localPosition); }
            set { localPosition = p is null ? value : p.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return p is null ? localRotation : p.rotation * localRotation; }
            set { localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return p is null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (point - position), s = lossyScale;
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// Only a type here: none of Unity's anchors, pivot or size exist on it.
    /// </summary>
    public sealed class RectTransform : Transform { }
}
