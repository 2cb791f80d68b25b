/*
 * Shows as many bumpers as the BUMPER level's amount and hides the rest.
 */
using UnityEngine;
using FalafelServerObjects;
using System;

public class ExtraBumper : BaseUpgrade
{
    [SerializeField]
    private Bumper[] m_bumpers;

    protected override void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        if (type == ScriptableUpgrade.Type.BUMPER)
        {
            for (int i = 0; i < m_bumpers.Length; i++)
            {
                // Example: an amount of 2 leaves indices 0 and 1 active and hides every later
                // bumper.
                m_bumpers[i].gameObject.SetActive(i < upgrade.parameters.amount);
            }
        }
    }
}
