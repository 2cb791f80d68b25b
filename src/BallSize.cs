/*
 * Keeps the latest BALL_SIZE upgrade level and exposes its ball size as a multiplier.
 */
using UnityEngine;
using FalafelServerObjects;

public class BallSize : BaseUpgrade
{
    private FalafelUpgrade.UpgradeLevel m_currentUpgrade;

    public float GetBallSizeMultiplier()
    {
        // Before any BALL_SIZE event the multiplier is the neutral 1.0.
        return m_currentUpgrade == null ? 1.0f : m_currentUpgrade.parameters.ballSize;
    }

    protected override void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        if (type == ScriptableUpgrade.Type.BALL_SIZE)
        {
            m_currentUpgrade = upgrade;
        }
    }
}
