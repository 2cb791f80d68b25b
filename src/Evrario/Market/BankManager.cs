using Core.Utils;
using Product = EvrarioObjects.Product;

namespace Evrario.Market
{
    /// <summary>
    /// The player's soft-currency balances, one per currency, saved. MutationHistoryManager
    /// changes them.
    /// </summary>
    public class BankManager : MonoSingleton<BankManager>
    {
        public const string BALANCE_KEY = "bank_balance";

        public long GetBalance(string currency)
        {
            return SaveDataManager.GetLong(BALANCE_KEY, currency, 0L);
        }

        public bool CanAffordProduct(Product product)
        {
            return GetBalance(product.GetCostCurrency()) >= product.GetCost();
        }
    }
}
