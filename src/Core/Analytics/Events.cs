/*
 * Holds a fixed set of analytics event labels as public string constants, grouped by feature area:
 * core play, ads, attribution, purchases, adventure levels, social login, competitions, prizes,
 * cosmetics and settings toggles. Other code refers to a label by its member name, while the
 * string value is the label text itself. Because the members are const, each value is copied into
 * any assembly that uses it when that assembly is compiled, so changing a value means rebuilding
 * those callers too.
 */
namespace Core.Analytics
{
    /// <summary>
    /// The class holds only constants and no state, so no instance is needed and each label is read
    /// as Events.NAME. No two values are equal, so any label text maps back to exactly one member.
    /// </summary>
    public class Events
    {
        public const string COLLECT_KITTY = "collect_kitty";
        /// <summary>
        /// The value leaves out the word kitty that the member name has, so a search for the member
        /// name's wording will not find this label's text.
        /// </summary>
        public const string COLLECT_KITTY_DOUBLE_OFFERED = "collect_double_offered";
        public const string GAME_STATE = "game_state";
        public const string POWER_UP_ACTIVATED = "power_up_activated";
        public const string PRESTIGE_ACCEPTED = "prestige_accepted";
        public const string PRESTIGE_PRESSED = "prestige_pressed";
        public const string TUTORIAL_PLAYED = "tutorial_played";
        public const string UPGRADE_PURCHASED = "upgrade_purchased";
        /// <summary>
        /// The value, "forced_upgrade_popup", is worded differently from the member name, so
        /// matching must use the value.
        /// </summary>
        public const string FORCE_UPGRADE_SHOWN = "forced_upgrade_popup";
        public const string PUSH_NOTIFICATIONS_ACCEPTED_IOS = "push_notifications_accepted_ios";
        public const string NEW_GAME_INSTALLATION = "new_game_installation";
        public const string SESSION_LENGTH = "session_length";
        /// <summary>
        /// These two labels have no underscores, and UI_BUTTON's value is "uiselect" rather than
        /// any form of "button".
        /// </summary>
        public const string UI_SCREEN = "uiscreen";
        public const string UI_BUTTON = "uiselect";
        /// <summary>
        /// This value is camelCase, while most labels here are lowercase with underscores, so
        /// anything matching labels must compare the exact text.
        /// </summary>
        public const string IMAGE_OVER_SIZE_LIMIT = "imageOverSizeLimit";

        /// <summary>
        /// A filter on the "ad_" prefix matches this group but not NO_ADS_PRESSED
        /// ("no_ads_pressed") or the camelCase attribution labels below.
        /// </summary>
        public const string AD_INTERSTITIAL_DISPLAYED = "ad_interstitial_displayed";
        public const string AD_INTERSTITIAL_SHOW_FAILED = "ad_interstitial_show_failed";
        public const string AD_INTERSTITIAL_NOT_LOADED = "ad_interstitial_not_loaded";
        public const string AD_REWARD_DISPLAYED = "ad_reward_displayed";
        public const string AD_INTERSTITIAL_CLOSED = "ad_interstitial_closed";
        public const string AD_INTERSTITIAL_CLICKED = "ad_interstitial_clicked";
        public const string AD_REWARD_CLOSED = "ad_reward_closed";
        public const string AD_REWARD_REWARDED = "ad_reward_rewarded";
        public const string AD_REWARD_SKIPPED = "ad_reward_skipped";
        public const string AD_REWARD_FAILED = "ad_reward_failed";
        public const string AD_BANNER_CLICKED = "ad_banner_clicked";
        public const string AD_VIDEO_CONTINUE = "ad_video_continue";
        public const string NO_ADS_PRESSED = "no_ads_pressed";

        /// <summary>
        /// Both attribution values are camelCase and have no "ad_" prefix, unlike the ad group
        /// above.
        /// </summary>
        public const string AD_ATTRIBUTION = "adAttribution";
        public const string AD_ATTRIBUTION_ANON_PLAYER = "adAttributionAnonPlayer";
        
        public const string APPSFLYER_PRODUCT_PURCHASED = "appsflyer_product_purchased";
        public const string PURHCASED_PRODUCT = "purchased_product";

        public const string EVRARIO_PURCHASE_SPEND = "evrario_purchase_spend";

        /// <summary>
        /// The values of these two start with "replay_moment", not with the prefix their member
        /// names share.
        /// </summary>
        public const string EVERYPLAY_REPLAY_MOMENT_CLICKED = "replay_moment_clicked";
        public const string EVERYPLAY_MOMENT_SHARED = "replay_moment_shared";

        public const string GAME_OVER = "game_over";
        public const string ADVENTURE_RETRY = "adventure_retry";
        public const string ADVENTURE_HOME = "adventure_home";
        public const string ADVENTURE_NEXT = "adventure_next";
        public const string LEVEL_SKIPPED = "level_skipped";
        public const string ADVENTURE_PRESSED = "adventure_pressed";

        public const string FACEBOOK_LOGIN_SUCCESS = "facebook_login_success";
        public const string FACEBOOK_LOGIN_FAIL = "facebook_login_fail";

        public const string MOMENT_SHARED = "moment_shared";

        public const string AMBIENT_VIDEO_CLICK = "ambient_video_clicked";

        /// <summary>
        /// This label shares the "ellavio_" prefix with the interstitial events below, not with
        /// the "ad_" group above.
        /// </summary>
        public const string BANNER_ADD_CLICK = "ellavio_banner_clicked";
        
        /// <summary>
        /// These three, with BANNER_ADD_CLICK, form the "ellavio_" group, so a filter on that
        /// prefix picks up all four labels.
        /// </summary>
        public const string ELLAVIO_INTERSITIAL_DISPLAYED = "ellavio_intersitial_displayed";
        public const string ELLAVIO_INTERSITIAL_CLICKED = "ellavio_intersitial_clicked";
        public const string ELLAVIO_INTERSITIAL_CLOSED = "ellavio_intersitial_closed";

        public const string NATIVE_RATEAPP_SHOW = "native_rateapp_show";
        public const string RATE_US_PRESSED = "rate_us_pressed";

        public const string COMPETITION_ACKNOWLEDGED = "competition_acknowledged";
        public const string COMPETITION_PICKED_TEAM = "competition_picked_team";
        public const string COMPETITION_STATS_PRESSED = "competition_stats_pressed";
        public const string COMPETITION_PRIZE_CLAIMED = "competition_prize_claimed";
        public const string COMPETITION_PERSONAL_GOAL_ACHIEVED = "competition_personal_goal_achieved";
        
        public const string DOUBLE_XP_DISPLAYED = "double_xp_displayed";
        public const string DOUBLE_XP_ACCEPTED = "double_xp_accepted";

        public const string PRIZE_AWARDED = "prize_awarded";
        public const string PRIZE_REROLL = "prize_reroll";

        public const string COSMETICS_PRESSED = "cosmetics_pressed";
        /// <summary>
        /// The value's spelling differs from the member name, so a text search for this event must
        /// use the value as written.
        /// </summary>
        public const string COSMETICS_CHANGED = "costmetics_changed";

        public const string SPECIAL_OFFER_POPUP = "special_offer_popup";

        public const string EMAIL_FEEDBACK_CLICKED = "email_feedback_clicked";
        public const string FACEBOOK_CLICKED = "facebook_clicked";
        public const string TWITTER_CLICKED = "twitter_clicked";
        public const string SOUND_TOGGLED = "sound_toggled";
        public const string HAPTIC_TOGGLED = "haptic_toggled";
    }
}
