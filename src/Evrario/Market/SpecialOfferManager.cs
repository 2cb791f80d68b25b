using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Evrario.Market;
using EvrarioObjects;

namespace Evrario.Market
{
    /// <summary>
    /// Holds the special offers from the product response and their images. It also counts boots
    /// and sessions, which drive the trigger checks.
    /// </summary>
    public class SpecialOfferManager : MonoSingleton<SpecialOfferManager>
    {
        private List<ProductSpecialOffer> m_specialOffers = new List<ProductSpecialOffer>();
        private Dictionary<string, Texture2D> m_specialOfferTextures = new Dictionary<string, Texture2D>();

        private const string TRIGGER_TYPE_SESSION_COUNT = "session_count";
        private const string TRIGGER_TYPE_BOOT_COUNT = "boot_count";
        private const string TRIGGER_TYPE_TIME_SINCE_INSTALL = "time_since_install";
        private const string TRIGGER_TYPE_TIME_SINCE_SESSION_START = "time_since_session_start";
        private const string TRIGGER_TYPE_TIME_SINCE_LAST_OFFER = "time_since_last_offer";

        /// <summary>
        /// The install time is written only when it is 0, so it is set once. Every call to Init
        /// counts one boot.
        /// </summary>
        protected override void Init()
        {
            // Record the install time on the first boot
            if (SaveDataManager.GetLong("install_time", 0L) == 0L)
            {
                SaveDataManager.SetLong("install_time", Date.GetEpochTimeMills());
            }

            // Update boot count
            var bootCount = SaveDataManager.GetInt(TRIGGER_TYPE_BOOT_COUNT, 0);
            // The trigger-name constants double as save keys, so the switch below reads the same
            // counters.
            SaveDataManager.SetInt(TRIGGER_TYPE_BOOT_COUNT, bootCount + 1);
        }

        // Gets the special offers
        public void SetSpecialOffers(List<ProductSpecialOffer> specials)
        {
            // Update data
            m_specialOffers = specials;
            // An empty image URL never gets a texture, and such offers can still be shown. An
            // offer with a URL stays hidden until its download succeeds.
            LoadImages();
        }

        // Loads the images
        private void LoadImages()
        {
            foreach (var offer in m_specialOffers)
            {
                if(string.IsNullOrEmpty(offer.imageURL))
                {
                    continue;
                }

                LoadImage(offer);
            }
        }

        private void AddImageForID(string id, Texture2D texture)
        {
            if(m_specialOfferTextures.ContainsKey(id))
            {
                // The texture is replaced when offers reload, keyed by objectID.
                m_specialOfferTextures[id] = texture;
            }
            else
            {
                m_specialOfferTextures.Add(id, texture);
            }
        }

        private void LoadImage(ProductSpecialOffer specialOffer)
        {
            var url = "cdn.example/" + specialOffer.imageURL;

            WebImage.Request(url, downloadedImage =>
            {
                // A failed download is ignored, which leaves the offer hidden.
                AddImageForID(specialOffer.objectID, downloadedImage.texture);
            }, reason =>
            {
            }, null, GetInstanceID() + "", 4320f, -1);
        }

        public bool CanShowSpecialOfferAtLocation(string location)
        {
            if (!PopupBase.IsTherePopupActive())
            {
                var activeOffer = FindValidSpecialOfferAtLocation(location);
                return (activeOffer != null);
            }
            return false;
        }

        // Tries to show the active special offer.  Returns false if couldn't show one.
        public bool TryShowSpecialOfferAtLocation(string location, bool allowOverOtherPopup = false)
        {
            if(!PopupBase.IsTherePopupActive() || allowOverOtherPopup)
            {
                var activeOffer = FindValidSpecialOfferAtLocation(location);

                // If there's an active Special Offer, show it
                if (activeOffer != null)
                {
                    var texture = (!string.IsNullOrEmpty(activeOffer.imageURL) && m_specialOfferTextures.ContainsKey(activeOffer.objectID)) ? m_specialOfferTextures[activeOffer.objectID] : null;
                    // The texture can be null when the offer has no image URL.
                    PopupBase.ShowPopup<SpecialOfferPopup>("Prefabs/Popups/SpecialOfferPopup", PopupClosed).Initialise(activeOffer, texture);

                    // Record the show for the repeat, cooldown and time-since-last-offer checks
                    var now = Date.GetEpochTimeMills();
                    var id = activeOffer.objectID;
                    SaveDataManager.SetInt("repeat_shown_count", id, SaveDataManager.GetInt("repeat_shown_count", id, 0) + 1);
                    SaveDataManager.SetLong("repeat_cooldown_last_shown_time", id, now);
                    SaveDataManager.SetInt("repeat_cooldown_boots_at_last_shown", id, SaveDataManager.GetInt(TRIGGER_TYPE_BOOT_COUNT, 0));
                    SaveDataManager.SetInt("repeat_cooldown_sessions_at_last_shown", id, SaveDataManager.GetInt(TRIGGER_TYPE_SESSION_COUNT, 0));
                    SaveDataManager.SetLong("last_offer_time", now);
                    return true;
                }
            }  

            return false;
        }

        /// <summary>
        /// A resume counts as a session and restarts the session timer. The first launch counts as
        /// a session only if Unity sends an unpause then.
        /// </summary>
        public void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                // Update session count
                var sessionCount = SaveDataManager.GetInt(TRIGGER_TYPE_SESSION_COUNT, 0);
                SaveDataManager.SetInt(TRIGGER_TYPE_SESSION_COUNT, sessionCount + 1);

                var sessionStartTime = Date.GetEpochTimeMills();
                SaveDataManager.SetLong("session_start_time", sessionStartTime);
            }
        }

        private void PopupClosed(int action)
        {
        }

        // Goes over all the special offers and tries to find one which is valid with all the trigger conditions
        private ProductSpecialOffer FindValidSpecialOfferAtLocation(string location)
        {
            // No offer is shown offline, because a purchase from it would fail.
            var online = (Application.internetReachability != NetworkReachability.NotReachable);

            if (online)
            {
                // For each Special Offer
                foreach (var specialOffer in m_specialOffers)
                {
                    // If the offer is for a product, and the player has already purchased the product, then skip  the show
                    bool purchasedProduct = false;

                    // First - Old Product Code
                    if (!string.IsNullOrEmpty(specialOffer.oldProductCode))
                    {
                        // Try to get verified for player (from shop)
                        var playerOldVerifiedProduct = MonoSingleton<ProductManager>.Instance.GetProduct(specialOffer.oldProductCode);

                        // If we have a product then get the item purchased id that relates to the product
                        if (playerOldVerifiedProduct != null)
                        {
                            purchasedProduct = MonoSingleton<InventoryItemManager>.Instance.HasPurchasedProduct(playerOldVerifiedProduct);
                        }
                    }

                    // Second - Product Code, only checked if old is not owned
                    if (!purchasedProduct && !string.IsNullOrEmpty(specialOffer.productCode))
                    {
                        // Try to get verified for player (from shop)
                        var playerVerifiedProduct = MonoSingleton<ProductManager>.Instance.GetProduct(specialOffer.productCode);

                        // If we have a product then get the item purchased id that relates to the product
                        if (playerVerifiedProduct != null)
                        {
                            purchasedProduct = MonoSingleton<InventoryItemManager>.Instance.HasPurchasedProduct(playerVerifiedProduct);
                        }
                    }
                    
                    // Only do further checks if we haven't actually purchased the product
                    if (!purchasedProduct)
                    {
                        // See if this special offer is for this location
                        var locationIsValid = (specialOffer.locations == null || specialOffer.locations.Length == 0);
                        // An offer with no locations is valid anywhere. Otherwise the location
                        // must match exactly.
                        if (locationIsValid == false)
                        {
                            // Check if it's valid for this location
                            foreach (var specialOfferLocation in specialOffer.locations)
                            {
                                if (location == specialOfferLocation)
                                {
                                    locationIsValid = true;
                                    break;
                                }
                            }
                        }

                        // Only do further checks if the location is valid
                        if (locationIsValid)
                        {
                            // If the image is missing, skip just for time being...
                            if (!string.IsNullOrEmpty(specialOffer.imageURL) && !m_specialOfferTextures.ContainsKey(specialOffer.objectID))
                            {
                                continue;
                            }

                            var repeatCount = SaveDataManager.GetInt("repeat_shown_count", specialOffer.objectID, 0);

                            // If this offer should be shown, keep going
                            if (specialOffer.repeatCount == -1 || specialOffer.repeatCount >= repeatCount)
                            {
                                // If it's already valid because been shown 0 times, then skip cool down checks
                                var validT = repeatCount == 0;

                                // 0 shows mean it's never shown and passes all checks
                                if (!validT)
                                {
                                    // cooldown_time_since_last_offer
                                    var cooldownTimeSinceLastOffer = Date.GetEpochTimeMills() - SaveDataManager.GetLong("repeat_cooldown_last_shown_time", specialOffer.objectID, 0);

                                    // If the cooldown has customised , check it against time since last serve
                                    if (cooldownTimeSinceLastOffer >= specialOffer.cooldownTimer)
                                    {
                                        // cooldown_boots
                                        var cooldownBootsSinceLastOffer = SaveDataManager.GetInt(TRIGGER_TYPE_BOOT_COUNT, 0) - SaveDataManager.GetInt("repeat_cooldown_boots_at_last_shown", specialOffer.objectID, 0);

                                        // Check we've boot more times then the cool down boot requirement
                                        if (cooldownBootsSinceLastOffer >= specialOffer.cooldownBoots)
                                        {
                                            // cooldown_sessions
                                            var cooldownSessionsSinceLastOffer = SaveDataManager.GetInt(TRIGGER_TYPE_SESSION_COUNT, 0) - SaveDataManager.GetInt("repeat_cooldown_sessions_at_last_shown", specialOffer.objectID, 0);

                                            // Check we've had more sessions then the cool down session requirement
                                            if (cooldownSessionsSinceLastOffer >= specialOffer.cooldownSessions)
                                            {
                                                // Ok it's valid
                                                validT = true;
                                            }
                                        }
                                    }
                                }

                                // Cool down trigger check is valid
                                if (validT)
                                {
                                    // For each trigger on the special offer
                                    var topLevelTriggerPassed = false;
                                    // Every trigger must pass, and the first failure stops the
                                    // loop. An offer with no triggers never passes. An unknown
                                    // condition type, or an empty one, fails too, because the flag
                                    // is cleared for each trigger.
                                    foreach (var trigger in specialOffer.triggers)
                                    {
                                        topLevelTriggerPassed = false;
                                        if (!string.IsNullOrEmpty(trigger.conditionType))
                                        {
                                            switch (trigger.conditionType)
                                            {
                                                case TRIGGER_TYPE_BOOT_COUNT:
                                                    {
                                                        // Get the boot count
                                                        var bootCount = SaveDataManager.GetInt(TRIGGER_TYPE_BOOT_COUNT, 0);

                                                        // Validate the trigger
                                                        topLevelTriggerPassed = bootCount >= trigger.value;
                                                    }
                                                    break;

                                                case TRIGGER_TYPE_SESSION_COUNT:
                                                    {
                                                        // Get the session count
                                                        var sessionCount = SaveDataManager.GetInt(TRIGGER_TYPE_SESSION_COUNT, 0);
                                                        
                                                        // Validate the trigger
                                                        topLevelTriggerPassed = sessionCount >= trigger.value;
                                                    }
                                                    break;

                                                case TRIGGER_TYPE_TIME_SINCE_INSTALL:
                                                    {
                                                        // Get the time since install
                                                        var timeSinceInstall = Date.GetEpochTimeMills() - SaveDataManager.GetLong("install_time", 0);

                                                        // Validate the trigger
                                                        topLevelTriggerPassed = timeSinceInstall >= trigger.value;
                                                    }
                                                    break;

                                                case TRIGGER_TYPE_TIME_SINCE_LAST_OFFER:
                                                    {
                                                        // Get the time since the last offer
                                                        var timeSinceLastOffer = Date.GetEpochTimeMills() - SaveDataManager.GetLong("last_offer_time", 0);
                                                        
                                                        // Validate the trigger
                                                        topLevelTriggerPassed = timeSinceLastOffer >= trigger.value;
                                                    }
                                                    break;

                                                case TRIGGER_TYPE_TIME_SINCE_SESSION_START:
                                                    {
                                                        // Get the session start time
                                                        var sessionTime = Date.GetEpochTimeMills() - SaveDataManager.GetLong("session_start_time", 0);

                                                        // Validate the trigger
                                                        topLevelTriggerPassed = sessionTime >= trigger.value;
                                                    }
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }

                                        // If it hasn't passed then skip the offer
                                        if (!topLevelTriggerPassed)
                                        {
                                            break;
                                        }
                                    }

                                    // Found one
                                    if (topLevelTriggerPassed)
                                    {
                                        return specialOffer;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
