using Core.Utils;
using EvrarioObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Evrario.Market
{
    /// <summary>
    /// Shows a special offer with its image; the buy button buys the offer's product and closes
    /// the popup.
    /// </summary>
    public class SpecialOfferPopup : PopupBase
    {
        [SerializeField]
        private RawImage m_image;

        private ProductSpecialOffer m_offer;

        /// <summary>
        /// The texture is null when the offer has no image.
        /// </summary>
        public void Initialise(ProductSpecialOffer offer, Texture2D texture)
        {
            m_offer = offer;
            m_image.texture = texture;
        }

        public void OnBuyPressed()
        {
            MonoSingleton<ProductManager>.Instance.BuyProduct(m_offer.productCode, null);
            Close();
        }

        public void OnClosePressed()
        {
            Close();
        }
    }
}
