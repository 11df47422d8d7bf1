// Stand-in for Unity's UI module (UnityEngine.UI) and its events (UnityEngine.Events): the
// widgets keep their state, and the host clicks buttons and types into fields.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// Holds the calls a scene wires (target and method name, with an optional argument);
	/// Instantiate copies them and points them at the copies.
	/// </summary>
	public abstract class UnityEventBase
	{
		private struct PersistentCall
		{
			public Component target;
			public string method;
			public object argument;
			public bool hasArgument;
		}

		private List<PersistentCall> calls = new List<PersistentCall>();

		public void AddPersistentListener(Component target, string method)
		{
			calls.Add(new PersistentCall() { target = target, method = method });
		}

		public void AddPersistentListener(Component target, string method, object argument)
		{
			calls.Add(new PersistentCall() { target = target, method = method, argument = argument, hasArgument = true });
		}

		protected void InvokePersistent(object dynamicArgument, bool hasDynamicArgument)
		{
			foreach (PersistentCall call in calls.ToArray())
			{
				if (call.target == null)
				{
					continue;
				}
				if (call.hasArgument)
				{
					Engine.Send(call.target, call.method, call.argument);
				}
				else if (hasDynamicArgument && !Engine.HasMethod(call.target, call.method))
				{
					Engine.Send(call.target, call.method, dynamicArgument);
				}
				else
				{
					Engine.Send(call.target, call.method);
				}
			}
		}

		internal UnityEventBase Copy(Dictionary<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (PersistentCall call in calls)
			{
				PersistentCall mapped = call;
				Object target;
				if (call.target != null && map.TryGetValue(call.target, out target))
				{
					mapped.target = (Component)target;
				}
				copy.calls.Add(mapped);
			}
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		/// <summary>
		/// Only persistent calls run; this stub has no AddListener, whereas Unity's UnityEvent also
		/// runs listeners added at runtime.
		/// </summary>
		public void Invoke()
		{
			InvokePersistent(null, false);
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0, true);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string value = string.Empty;

		public OnChangeEvent onValueChanged = new OnChangeEvent();

		/// <summary>
		/// Setting another text fires onValueChanged, as typing does.
		/// </summary>
		public string text
		{
			get { return value; }
			set
			{
				string newValue = value ?? string.Empty;
				if (newValue == this.value)
				{
					return;
				}
				this.value = newValue;
				onValueChanged.Invoke(newValue);
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public float minValue = 0f;
		public float maxValue = 1f;

		private float current;

		public SliderEvent onValueChanged = new SliderEvent();

		/// <summary>
		/// Kept between minValue and maxValue; a change fires onValueChanged, as in Unity.
		/// </summary>
		public float value
		{
			get { return current; }
			set
			{
				float newValue = Mathf.Clamp(value, minValue, maxValue);
				if (newValue == current)
				{
					return;
				}
				current = newValue;
				onValueChanged.Invoke(newValue);
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		/// <summary>
		/// These are plain fields here: setting them does not move content, whereas Unity's
		/// properties scroll the content.
		/// </summary>
		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition;
	}

	/// <summary>
	/// Declared in UnityEngine.UI here, while Unity's Canvas is UnityEngine.Canvas.
	/// </summary>
	public class Canvas : Behaviour
	{
	}
}
