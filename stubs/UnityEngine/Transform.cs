// Stand-in for the Unity engine: Transform and RectTransform (parent/children and positions only:
// no rotation, no scale in positions, no layout).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Vector3 m_localScale = Vector3.one;

		public Transform parent { get { return m_parent; } }
		public int childCount { get { return m_children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException, unlike Unity, which
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		/// <summary>World position: the parent's position plus the local position.</summary>
		public Vector3 position
		{
			get { return m_parent != null ? m_parent.position + m_localPosition : m_localPosition; }
			set { m_localPosition = m_parent != null ? value - m_parent.position : value; }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 world = position;
			Attach(parent);
			if (worldPositionStays)
			{
				position = world;
			}
			Engine.Refresh(gameObject);
		}

		internal void Attach(Transform parent)
		{
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

		/// <summary>size = sizeDelta.</summary>
		public Rect rect { get { return new Rect(m_sizeDelta.x, m_sizeDelta.y); } }
	}
}
