/*
 * One tab of a tab bar: SetSelected shows or hides its content and swaps the label colour.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;

public class MenuTab : BaseBehaviour 
{
	[SerializeField] private GameObject m_content;
	[SerializeField] private Button m_button;
	[SerializeField] private Text m_text;
	[SerializeField] private Color m_textHighlighted;
	[SerializeField] private Color m_textSelectable;

	public void SetSelected(bool selected)
	{
		// The open tab's button is disabled so it cannot be pressed again.
		m_button.interactable = !selected;
        m_content.SetActive (selected);
		m_text.color = selected ? m_textHighlighted : m_textSelectable;
    }
}
