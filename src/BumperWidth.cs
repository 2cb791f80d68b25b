/*
 * Sets every bumper to the width of the current BUMPER_WIDTH level. When the event carries no
 * upgrade data, it falls back to the first bumper's width, which is captured at Start.
 */
using UnityEngine;
using FalafelServerObjects;
using System;

public class BumperWidth : BaseUpgrade
{
    [SerializeField]
    private Bumper[] m_bumpers;

    private float m_startWidth;

    protected override void Start()
    {
        base.Start();

        // The first bumper's width stands for all of them, so the array must not be empty.
        m_startWidth = m_bumpers[0].GetWidth();
    }

    protected override void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        if (type == ScriptableUpgrade.Type.BUMPER_WIDTH)
        {
            for (int i = 0; i < m_bumpers.Length; i++)
            {
                m_bumpers[i].SetWidth(upgrade == null ? m_startWidth : upgrade.parameters.width);
            }
        }
    }
}
