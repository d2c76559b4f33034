// Stand-in for Unity's scene graph (UnityEngine Object, GameObject, Component, MonoBehaviour, Transform):
// objects live in Host's scene list until destroyed; components are plain objects kept per GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// No == is overridden here, so a destroyed object still compares unequal to null, unlike
	/// Unity, where it then equals null.
	/// </summary>
	public class Object
	{
		internal bool m_destroyed;
		string m_name;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		// the components of a type on every object in the scene (the example reads the board through it)
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			// Components on inactive objects are included in this stub, unlike Unity, which
			// returns only those on active objects.
			foreach (GameObject go in Host.s_objects)
			{
				found.AddRange(go.m_components.FindAll(c => c is T).ConvertAll(c => (T)c));
			}
			return found.ToArray();
		}

		public static void Destroy(Object obj)
		{
			if (obj == null || obj.m_destroyed)
			{
				return;
			}
			// The object is removed at once, unlike Unity, which destroys it only after the
			// current frame's updates.
			obj.m_destroyed = true;
			if (obj is GameObject go)
			{
				Host.s_objects.Remove(go);
				foreach (Component c in go.m_components)
				{
					Destroy(c);
				}
				foreach (GameObject child in Host.s_objects.ToArray())
				{
					if (child.transform.parent == go.transform)
					{
						Destroy(child);
					}
				}
			}
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					Host.s_behaviours.Remove(mb);
				}
				if (!comp.gameObject.m_destroyed)
				{
					comp.gameObject.m_components.Remove(comp);
				}
			}
		}

		// clones a prefab: a new scene object with fresh components of the same types
		public static Object Instantiate(Object original)
		{
			GameObject prefab = (GameObject)original;
			GameObject go = new GameObject();
			go.name = prefab.name + "(Clone)";
			go.layer = prefab.layer;
			go.m_active = prefab.m_active;
			go.m_placeholder = prefab.m_placeholder;
			go.transform.localPosition = prefab.transform.localPosition;
			go.transform.localScale = prefab.transform.localScale;
			go.transform.rotation = prefab.transform.rotation;
			foreach (Component c in prefab.m_components)
			{
				// Components start with default field values and child objects are not cloned,
				// unlike Unity, which copies both.
				go.AddComponent(c.GetType());
			}
			return go;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_placeholder;	// a Resources.Load prefab: missing components are made on demand
		readonly bool m_inScene;

		public Transform transform { get; }
		public int layer { get; set; }
		public bool activeSelf { get { return m_active; } }

		public GameObject() : this("New Game Object", true) { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_inScene = inScene;
			transform = new Transform();
			transform.m_gameObject = this;
			if (inScene)
			{
				Host.s_objects.Add(this);
			}
		}

		public bool activeInHierarchy
		{
			get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			m_active = value;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.s_objects)
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_components)
			{
				if (c is T)
				{
					return (T)c;
				}
			}
			return m_placeholder ? AddComponent<T>() : null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (m_inScene && c is MonoBehaviour mb)
			{
				Host.s_behaviours.Add(mb);
			}
			return c;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}
	}

	public class Behaviour : Component
	{
	}

	// Start/Update/coroutines are run by Host.Step
	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
	}

	// world position = parent position + localPosition (parents only carry an offset here)
	public class Transform : Component
	{
		Transform m_parent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
		public Quaternion rotation { get; set; } = new Quaternion { w = 1f };

		public Vector3 eulerAngles
		{
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get
			{
				Vector3 p = localPosition;
				if (m_parent != null)
				{
					Vector3 q = m_parent.position;
					p.Set(p.x + q.x, p.y + q.y, p.z + q.z);
				}
				return p;
			}
			set
			{
				Vector3 p = value;
				if (m_parent != null)
				{
					Vector3 q = m_parent.position;
					p.Set(p.x - q.x, p.y - q.y, p.z - q.z);
				}
				localPosition = p;
			}
		}

		// keeps the world position, as Unity does
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 p = position;
				m_parent = value;
				position = p;
			}
		}
	}
}
