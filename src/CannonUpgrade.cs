/*
 * Controls how many cannons are active and which movement level they use. CANNON events enable the
 * first amount cannons. CANNON_MOVEMENT events store the movement level and push it to every
 * cannon. GetRandomCannon picks only among the active cannons.
 */
using UnityEngine;
using FalafelServerObjects;

public class CannonUpgrade : BaseUpgrade
{
    [SerializeField]
    private Cannon[] m_cannons;

    private FalafelUpgrade.UpgradeLevel m_movementUpgrade;
    private int m_activeCannons = 1;

    public int GetNumActiveCannons()
    {
        return m_activeCannons;
    }

    public Cannon GetRandomCannon()
    {
        // With integers, Random.Range excludes the upper bound, so with 3 active cannons the index
        // is 0, 1 or 2.
        int randomCannonIndex = Random.Range(0, GetNumActiveCannons());
        return m_cannons[randomCannonIndex];
    }

    protected override void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        switch (type)
        {
            case ScriptableUpgrade.Type.CANNON:
                for (int i = 0; i < m_cannons.Length; i++)
                {
                    m_cannons[i].gameObject.SetActive(i < upgrade.parameters.amount);
                    // Re-sending the stored movement level keeps newly enabled cannons in step
                    // with the latest movement upgrade.
                    m_cannons[i].SetUpgrade(m_movementUpgrade);
                }
                m_activeCannons = upgrade.parameters.amount;
                break;
            case ScriptableUpgrade.Type.CANNON_MOVEMENT:
                m_movementUpgrade = upgrade;
                for (int i = 0; i < m_cannons.Length; i++)
                {
                    m_cannons[i].SetUpgrade(m_movementUpgrade);
                }
                break;
        }
    }
}
