/*
 * Supplies product ids read from the current game settings on every call, so a settings change
 * shows up at the next lookup.
 */
using UnityEngine;
using Evrario.Market;
using FalafelServerObjects;


public class FalafelProducts : Products
{
    public FalafelProducts():base()
    {
    }

    public override string GetNoAdsProduct()
    {
        FalafelGameSettings gameSettings = FalafelGameSettingsManager.Instance.GetGameSettings();
        return gameSettings.noAdsProductID;
    }

    /// <summary>
    /// Static, so it is called on the class rather than through the registered Products instance.
    /// </summary>
    public static string GetDoubleRevenueProduct()
    {
        FalafelGameSettings gameSettings = FalafelGameSettingsManager.Instance.GetGameSettings();
        return gameSettings.doubleRevenueProductID;
    }
}
