using Core.Utils;

namespace Evrario.Market
{
    /// <summary>
    /// Applies bank transactions: a positive amount credits the currency's balance, a negative
    /// one debits it.
    /// </summary>
    public class MutationHistoryManager : MonoSingleton<MutationHistoryManager>
    {
        public void DoBankTransaction(string currency, long amount)
        {
            var balance = MonoSingleton<BankManager>.Instance.GetBalance(currency);
            SaveDataManager.SetLong(BankManager.BALANCE_KEY, currency, balance + amount);
        }
    }
}
