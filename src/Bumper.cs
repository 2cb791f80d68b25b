using Core.Utils;
using UnityEngine;

/// <summary>
/// A bumper whose width is its rect's width.
/// </summary>
public class Bumper : BaseBehaviour
{
	public float GetWidth()
	{
		return ((RectTransform)transform).sizeDelta.x;
	}

	public void SetWidth(float width)
	{
		RectTransform rectTransform = (RectTransform)transform;
		rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
	}
}
