/*
 * Sets a UI Image's fill amount to the given fraction.
 */
using Core.Utils;
using UnityEngine;

public class FillBar : BaseBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image m_bar;

    public void UpdateFillBar(float delta)
    {
        this.m_bar.fillAmount = delta;
    }
}
