// A plain stand-in for the Unity engine: objects, components and the transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public static GameObject FindGameObjectWithTag(string value)
        {
            foreach (GameObject found in Engine.scene)
            {
                if (found.active && found.CompareTag(value))
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string value)
        {
            return gameObject.CompareTag(value);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 forward = new Vector3(0.0f, 0.0f, 1.0f);

        public void LookAt(Vector3 target)
        {
            Vector3 direction = (target - position).normalized;
            if (direction.magnitude > 0.0f)
            {
                forward = direction;
            }
        }
    }
}
