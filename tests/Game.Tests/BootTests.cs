/*
 * Checks that a fresh launch creates exactly one player on the backend, signs in as that player,
 * and receives gameplay settings, the store's products and upgrade costs.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootCreatesThePlayerAndReceivesSettingsProductsAndUpgrades()
	{
		GameScene scene = Scenes.Fresh();

		Assert.Single(Backend.Players);
		Assert.Equal(Backend.Players[0].objectID, FalafelServer.Instance.AuthDetails.authPlayerId);
		Assert.NotNull(FalafelGameSettingsManager.Instance.GetGameSettings().gameplaySettings);
		Assert.NotNull(Evrario.Market.ProductManager.Instance.GetProductWithClientID("no_ads"));
		Assert.True(scene.Upgrades.GetCost(ScriptableUpgrade.Type.CANNON, 1) > 0);
	}
}
