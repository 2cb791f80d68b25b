namespace Evrario.Market
{
    /// <summary>
    /// The game's product ids that ProductManager asks for. The base names none; a game
    /// subclasses it and registers it with ProductManager.RegisterProducts.
    /// </summary>
    public class Products
    {
        public Products()
        {
        }

        /// <summary>
        /// Client id of the product that turns ads off, or null when there is none.
        /// </summary>
        public virtual string GetNoAdsProduct()
        {
            return null;
        }
    }
}
