using Core.Localisation;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the shop cells: shows an item asset's title, description, colour and image.
/// </summary>
public class BaseItemCell : BaseBehaviour
{
	[SerializeField]
	protected Image m_image;
	[SerializeField]
	protected Image m_buttonImage;
	[SerializeField]
	private Text m_title;
	[SerializeField]
	private Text m_description;
	[SerializeField]
	private RawImage m_icon;

	protected void Configure(ScriptableItemBase item)
	{
		m_title.text = TextManager.Get(item.titleKey);
		m_description.text = TextManager.Get(item.descriptionKey);
		m_image.color = item.colour;
		m_icon.texture = item.image;
	}
}
