/*
 * Base for upgrade-driven components. It links one virtual handler to both the purchase event and
 * the initial-load event, so subclasses apply a level the same way whether it was just bought or
 * restored from a save.
 */
using UnityEngine;
using FalafelServerObjects;

public class BaseUpgrade : Core.Utils.BaseBehaviour
{

    protected override void Awake()
    {
        base.Awake();
        GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
        GameplayEvents.UpgradeInitialised += HandleUpgradePurchased;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing stops the static events from calling back into a destroyed component.
        GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
        GameplayEvents.UpgradeInitialised -= HandleUpgradePurchased;
    }

    protected virtual void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {

    }
}
