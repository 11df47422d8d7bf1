// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. Lifecycle calls, coroutines and copies are run by
// Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		[NonSerialized]
		internal bool destroyed;

		[SerializeField]
		private string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Like Unity, a destroyed object compares equal to null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Instantiate(original);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject;
			if (gameObject == null && target is Component)
			{
				gameObject = ((Component)target).gameObject;
			}
			if (gameObject != null)
			{
				gameObject.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool dontDestroyOnLoad;
		/// <summary>
		/// False while the host builds a scene or an asset, and for assets (prefabs) for good: no
		/// lifecycle call reaches an object that is not live.
		/// </summary>
		internal bool live;
		internal bool isAsset;
		internal int scene;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			live = !Engine.IsBuilding;
			scene = Engine.CurrentScene;
			transform = new RectTransform();
			Attach(transform);
			Engine.Register(this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfFlag)
				{
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value || destroyed)
			{
				return;
			}
			if (!live)
			{
				activeSelfFlag = value;
				return;
			}
			if (value)
			{
				activeSelfFlag = true;
				if (activeInHierarchy)
				{
					Engine.Activate(this);
				}
			}
			else
			{
				List<GameObject> wasActive = activeInHierarchy ? Engine.ActiveSubtree(this) : null;
				activeSelfFlag = false;
				if (wasActive != null)
				{
					Engine.Deactivate(wasActive);
				}
			}
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (live && activeInHierarchy)
			{
				Engine.AwakeAndEnable(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T && !component.destroyed)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component) && !component.destroyed)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches this object, then its children depth first. Unlike Unity, inactive children are
		/// searched too.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T result = GetComponent<T>();
			if (result != null)
			{
				return result;
			}
			foreach (Transform child in transform.children)
			{
				result = child.gameObject.GetComponentInChildren<T>();
				if (result != null)
				{
					return result;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			CollectComponents(result, includeInactive);
			return result.ToArray();
		}

		private void CollectComponents<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component component in components)
			{
				if (component is T && !component.destroyed)
				{
					result.Add((T)(object)component);
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.CollectComponents(result, includeInactive);
			}
		}

		/// <summary>
		/// The first active object of that name, in any loaded scene.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject gameObject in Engine.LiveObjects())
			{
				if (gameObject.name == name && gameObject.activeInHierarchy)
				{
					return gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized]
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		/// <summary>
		/// Called by the engine when the object becomes active in the hierarchy or stops being so.
		/// </summary>
		internal virtual void OnActivation(bool active)
		{
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				Engine.OnEnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledFlag && owner.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool awoken;
		[NonSerialized]
		internal bool started;
		[NonSerialized]
		internal bool enableCalled;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null);
		}

		/// <summary>
		/// Only coroutines started by method name stop this way, and the stand-in starts none by
		/// name, so there is nothing to stop.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
		}
	}

	/// <summary>
	/// Position, scale and rotation in the parent's space. Rotation is kept but not applied to
	/// points, since nothing the game places is rotated under another object.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		[NonSerialized]
		internal Transform parentTransform;
		[NonSerialized]
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 lossyScale
		{
			get
			{
				if (parentTransform == null)
				{
					return localScale;
				}
				Vector3 scale = parentTransform.lossyScale;
				return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 scale = lossyScale;
			return position + new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 scale = lossyScale;
			Vector3 offset = point - position;
			return new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
		}

		private static float Divide(float value, float scale)
		{
			return scale == 0 ? 0 : value / scale;
		}

		public void Rotate(Vector3 eulers)
		{
			localEulerAngles += eulers;
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Engine.Reparent(owner, newParent);
			if (worldPositionStays)
			{
				position = worldPosition;
			}
		}

		public Transform Find(string childName)
		{
			foreach (Transform child in children)
			{
				if (child.name == childName)
				{
					return child;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Every object of the stand-in carries a RectTransform, so UI and scene objects are alike. The
	/// pivot is the centre, so rect spans sizeDelta around it.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;

		internal RectTransform()
		{
		}

		public Rect rect
		{
			get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
		}
	}
}
