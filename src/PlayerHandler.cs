/*
 * Holds the current server player and keeps its server record up to date. Start creates a player
 * through PlayerServer when the auth details have no player id, and otherwise fetches one;
 * PlayerCreated and SetPlayer store the result. SetPlayer asks for a country through the no-ads
 * product's store locale when the player has none, processes waiting attribution data and applies
 * the player's analytics setting. Attribution data and notification tokens go to PlayerServer only
 * when they differ from the stored player, and the device country code is sent at most once per
 * run.
 */
using Core.Analytics;
using Core.Utils;
using Evrario;
using Evrario.Market;
using EvrarioObjects;
using EvrarioServer;
using UnityEngine;


/// <summary>
/// PlayerServer calls PlayerCreated or Error on this object after a create request.
/// </summary>
public class PlayerHandler : MonoSingleton<PlayerHandler>, PlayerServer.IDelegateCreate
{
    /// <summary>
    /// Attribution data waiting for a player; kept while m_player is null and cleared once
    /// processed.
    /// </summary>
    Player.Acquisition m_conversionData;

    private PlayerServer m_playerServer;
    private Player m_player;
    /// <summary>
    /// Guards the country upload so only the first non-empty code reaches the server.
    /// </summary>
    private bool m_sentCountryCode;

    protected override void Init()
    {
        m_playerServer = new PlayerServer(this);
    }

    /// <summary>
    /// Event subscriptions are made in Awake, before Start sends any player request.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        AppDelegateLoudspeaker.RegisteredForRemoteNotifications += GotNotificationToken;
        DeviceSettings.RecievedCountryCode += HandleRecievedCountryCode;
    }

    protected override void Start()
    {
        base.Start();

        // If there is an auth player, don't need to create one
        if (string.IsNullOrEmpty(MonoSingleton<Server>.Instance.AuthDetails.authPlayerId))
        {
            m_playerServer.CreatePlayer();
        }
        else
        {
            m_playerServer.GetPlayer();
        }
    }

    /// <summary>
    /// Checks only the auth id, so it can be true before m_player has been set.
    /// </summary>
    public bool HasAuthPlayer()
    {
        return !string.IsNullOrEmpty(MonoSingleton<Server>.Instance.AuthDetails.authPlayerId);
    }

    public Player GetPlayer()
    {
        return m_player;
    }

    public string GetPlayerID()
    {
        return MonoSingleton<Server>.Instance.AuthDetails.authPlayerId;
    }

    #region Acquisition
    /// <summary>
    /// If no player is loaded yet, the data waits until SetPlayer calls ProcessConversionData.
    /// </summary>
    public void HandleConversionData(Player.Acquisition conversionData)
    {
        m_conversionData = conversionData;
        ProcessConversionData();
    }

    private void ProcessConversionData()
    {
        // Only do this when there's a player to work with
        if (m_conversionData != null && m_player != null)
        {   
            // Did the data change
            bool conversionDataChanged = false;

            Player.Acquisition playerAcquisition = null;

            // If it's organic
            if (m_conversionData.status == AppsFlyerTrackerCallbacks.CONVERSION_STATUS_ORGANIC)
            {
                // An organic player keeps one organic record; when it already exists nothing
                // changes and no update is sent.
                playerAcquisition = m_player.GetOrganicAcquisition();

                // Never seen one before, create it
                if (playerAcquisition == null)
                {
                    playerAcquisition = new Player.Acquisition();
                    playerAcquisition.status = m_conversionData.status;
                    conversionDataChanged = true;
                }
            }
            else
            {
                // Create MD5 hashes of data
                m_conversionData.campaignHash = m_conversionData.campaign.CalculateMD5Hash();
                m_conversionData.sourceHash = m_conversionData.source.CalculateMD5Hash();

                // Does the player have any acquisitions with this campaign
                playerAcquisition = m_player.GetAcquisitionWithCampaignHash(m_conversionData.campaignHash);

                // If not create a new one
                if (playerAcquisition == null)
                {
                    playerAcquisition = new Player.Acquisition();
                }

                // Check for differences in the data
                if (playerAcquisition.status != m_conversionData.status)
                {
                    playerAcquisition.status = m_conversionData.status;
                    conversionDataChanged = true;
                }

                if (playerAcquisition.source != m_conversionData.source)
                {
                    playerAcquisition.source = m_conversionData.source;
                    conversionDataChanged = true;
                }

                if (playerAcquisition.campaign != m_conversionData.campaign)
                {
                    playerAcquisition.campaign = m_conversionData.campaign;
                    conversionDataChanged = true;
                }

                if (playerAcquisition.campaignHash != m_conversionData.campaignHash)
                {
                    playerAcquisition.campaignHash = m_conversionData.campaignHash;
                    conversionDataChanged = true;
                }

                if (playerAcquisition.sourceHash != m_conversionData.sourceHash)
                {
                    playerAcquisition.sourceHash = m_conversionData.sourceHash;
                    conversionDataChanged = true;
                }
            }

            // Only update the server when there's a change
            if (conversionDataChanged)
            {
                // The event name records whether an authenticated id existed. Hashes are set here
                // too because the organic branch above computes none; empty campaign or source
                // strings get no hash.
                if(!string.IsNullOrEmpty(MonoSingleton<Server>.Instance.AuthDetails.authPlayerId))
                {
                    if(!string.IsNullOrEmpty(m_conversionData.campaign))
                    {
                        m_conversionData.campaignHash = m_conversionData.campaign.CalculateMD5Hash();
                    }

                    if(!string.IsNullOrEmpty(m_conversionData.source))
                    {
                        m_conversionData.sourceHash = m_conversionData.source.CalculateMD5Hash();
                    }

                    SendAcquisitionEvent(m_conversionData, "adAttribution");
                }
                else
                {
                    if(!string.IsNullOrEmpty(m_conversionData.campaign))
                    {
                        m_conversionData.campaignHash = m_conversionData.campaign.CalculateMD5Hash();
                    }

                    if(!string.IsNullOrEmpty(m_conversionData.source))
                    {
                        m_conversionData.sourceHash = m_conversionData.source.CalculateMD5Hash();
                    }

                    SendAcquisitionEvent(m_conversionData, "adAttributionAnonPlayer");
                }
                
                // Sends the player's Acquisition record, which for a new organic one holds only
                // the status.
                m_playerServer.UpdateAcquisition(m_player.objectID, playerAcquisition);
            }

            // Cleared even when nothing changed, so the same data is processed at most once.
            m_conversionData = null;
        }
    }

    private void SendAcquisitionEvent(Player.Acquisition playerAcquisition, string eventName)
    {
        // Null fields are sent as empty strings, so all five parameters are always present.
        Dispatcher.Param param0 = new Dispatcher.Param() { name = "status", value = (playerAcquisition.status != null) ? playerAcquisition.status : string.Empty };
        Dispatcher.Param param1 = new Dispatcher.Param() { name = "source", value = (playerAcquisition.source != null) ? playerAcquisition.source : string.Empty };
        Dispatcher.Param param2 = new Dispatcher.Param() { name = "source_hash", value = (playerAcquisition.sourceHash != null) ? playerAcquisition.sourceHash : string.Empty };
        Dispatcher.Param param3 = new Dispatcher.Param() { name = "campaign", value = (playerAcquisition.campaign != null) ? playerAcquisition.campaign : string.Empty };
        Dispatcher.Param param4 = new Dispatcher.Param() { name = "campaign_hash", value = (playerAcquisition.campaignHash != null) ? playerAcquisition.campaignHash : string.Empty };
        Dispatcher.Param[] conversionParams = new Dispatcher.Param[] { param0, param1, param2, param3, param4 };

        Dispatcher.SendEvent(eventName, conversionParams);
    }
    #endregion

    /// <summary>
    /// An empty code neither sends nor sets the flag, so a later valid code still gets through.
    /// </summary>
    void HandleRecievedCountryCode(string countryCode)
    {
        if (!m_sentCountryCode && !string.IsNullOrEmpty(countryCode))
        {
            m_sentCountryCode = true;
            m_playerServer.UpdatePlayer(countryCode);
        }
    }

    #region AppDelegate
    /// <summary>
    /// A token that arrives before the player is loaded is skipped, and nothing here retries it.
    /// </summary>
    public void GotNotificationToken(string token)
    {
        var player = GetPlayer();
        // If the server player is ready, update it
        if (m_playerServer != null && player != null && player.pushNotificationToken != token)
        {
            m_playerServer.UpdatePlayerNotificationToken(token);
        }
    }
    #endregion

    /// <summary>
    /// A null player is ignored. The country-change event fires only when replacing an existing
    /// player with a different country, not on the first set.
    /// </summary>
    public void SetPlayer(Player player)
    {
        if (player != null)
        {
            if (m_player != null && m_player.country != player.country)
            {
                Evrario.Utils.EvrarioEvents.SendServerRecievedCountryCodeEvent();
            }

            m_player = player;

            // If it doesn't have a country then request it from the app store product locale
            if (string.IsNullOrEmpty(m_player.country))
            {
                // Need to ask for the appStore locale
                var noAdsProduct = MonoSingleton<ProductManager>.Instance.GetNoAdsProduct();
                if (noAdsProduct != null)
                {
                    MonoSingleton<DeviceSettingsManager>.Instance.Settings.RequestProductLocale(noAdsProduct.code);
                }
            }

            // Attribution data that arrived before any player existed is handled here.
            ProcessConversionData();

            // Check the recordAnalytics setting
            Handler.SetPlayerRecordEvrarioAnalytics(player.recordAnalytics);
        }
    }

    #region PlayerServer.IDelegateCreate
    public void PlayerCreated(Player player)
    {
        // The player is stored before the event fires, so listeners such as
        // ProductManager.HandleNewPlayer see HasAuthPlayer and the new player.
        SetPlayer(player);

        // Send event for happening
        Evrario.Utils.EvrarioEvents.SendNewPlayerEvent(player);
    }

    /// <summary>
    /// A failed create is not retried here, and m_player stays null.
    /// </summary>
    public void Error()
    {

    }

    #endregion PlayerServer.IDelegateCreate
}
