/*
 * Keeps the ball power from the latest BALL_POWER upgrade in a static field, so GetBallPower can
 * be read without an instance and keeps its value after the component is destroyed.
 */
using UnityEngine;
using FalafelServerObjects;

public class BallPower : BaseUpgrade
{
    /// <summary>
    /// This stays 1 until a BALL_POWER event arrives.
    /// </summary>
    private static int s_ballPower = 1;
    private FalafelUpgrade.UpgradeLevel m_currentUpgrade;

    public static int GetBallPower()
    {
        return s_ballPower;
    }

    protected override void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        if (type == ScriptableUpgrade.Type.BALL_POWER)
        {
            m_currentUpgrade = upgrade;
            s_ballPower = m_currentUpgrade.parameters.power;
        }
    }
}
