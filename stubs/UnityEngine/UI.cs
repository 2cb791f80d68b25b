// Stand-in for the Unity engine's UI (UnityEngine.UI) and events (UnityEngine.Events): nothing is
// drawn or laid out.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> m_listeners = new List<UnityAction>();
		/// <summary>The calls a prefab or scene wires, as "Type.Method": each runs on the nearest component of
		/// that type on the event's object or above it.</summary>
		[SerializeField] private List<string> m_calls = new List<string>();
		internal Component m_owner;

		public void AddListener(UnityAction call) { m_listeners.Add(call); }

		public void Invoke()
		{
			foreach (string call in m_calls)
			{
				int dot = call.LastIndexOf('.');
				System.Type type = Resources.ResolveType(call.Substring(0, dot));
				Transform t = m_owner != null ? m_owner.transform : null;
				while (t != null && t.gameObject.GetComponent(type) == null)
				{
					t = t.parent;
				}
				if (t == null)
				{
					throw new System.InvalidOperationException("No " + type.Name + " above the object for the call " + call);
				}
				type.GetMethod(call.Substring(dot + 1), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)
					.Invoke(t.gameObject.GetComponent(type), System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			foreach (UnityAction call in m_listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] private Color m_color = Color.white;

		public Color color { get { return m_color; } set { m_color = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] private float m_fillAmount = 1f;

		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		[SerializeField] private string m_text = "";

		public string text { get { return m_text; } set { m_text = value; } }
	}

	public class RawImage : Graphic
	{
		/// <summary>
		/// The texture is dropped and cannot be read back, unlike Unity's RawImage, which keeps and
		/// draws it.
		/// </summary>
		public Texture texture { set { } }
	}

	[System.Serializable]
	public struct ColorBlock
	{
		public Color disabledColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
				};
			}
		}
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] private bool m_interactable = true;
		[SerializeField] private ColorBlock m_colors = ColorBlock.defaultColorBlock;

		public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
		public ColorBlock colors { get { return m_colors; } }
	}

	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { m_onClick.m_owner = this; return m_onClick; } }
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] private RectTransform m_content;

		public RectTransform content { get { return m_content; } set { m_content = value; } }
		/// <summary>
		/// Both setters ignore their values, unlike Unity's ScrollRect, which applies them to
		/// scrolling.
		/// </summary>
		public bool horizontal { set { } }
		public float horizontalNormalizedPosition { set { } }
	}
}
