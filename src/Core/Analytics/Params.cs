/*
 * Holds the parameter names used with analytics events, collected as string constants so callers
 * share one spelling for each key. Because they are const, their values are copied into each
 * assembly that uses them, so changing one needs those callers rebuilt.
 */
using Core.Analytics;

namespace Core.Analytics
{
	public class Params
	{
		/// <summary>
		/// Each string value, not the constant's name, is what gets sent.
		/// </summary>
		public const string PRESTIGE_LEVEL = "prestige_level";
		public const string DOUBLED = "doubled";
		public const string FULL_TUTORIAL = "full_tutorial";
		public const string UPGRADE_COUNT = "upgrade_count";
		public const string POWER_UP_COUNT = "power_up_count";
		public const string CASH_STRING = "cash_string";
		public const string ACCEPTED = "accepted";
		public const string COMPETITION_ID = "competition_id";
		public const string TEAM_ID = "team_id";
		public const string SESSIONS = "sessions";
		public const string TENS_MADE = "tens_made";
		public const string UNDOS_USED = "undos_used";
		public const string SHUFFLES_USED = "shuffles_used";
		public const string BOMB_USED = "bomb_used";
		public const string COMBOS_DONE = "combos_done";
		public const string MULTILINE_DONE = "multiline_done";
		public const string CLEARS_DONE = "clears_done";
		public const string SCORE = "score";
		public const string LEVEL_ID = "level_id";
		public const string LEVEL_NUMBER = "level_number";
		public const string TIME_STARTED = "time_started";
		public const string REASON = "reason";
		public const string LOCATION = "location";
		public const string MESSAGE = "message";
		public const string DICE = "dice";
		public const string DICE_ID = "dice_id";
		public const string MULTIPLIER = "multiplier";
		/// <summary>
		/// Some keys are generic, such as amount, count and id, so one name can carry different
		/// meanings in different events.
		/// </summary>
		public const string AMOUNT = "amount";
		public const string COUNT = "count";
		public const string PRODUCT_ID = "product_id";
		public const string COST = "cost";
		public const string CHOICE = "choice";
		public const string METHOD = "method";
		public const string COIN_AMOUNT = "coin_amount";
		public const string COIN_BONUS = "coin_bonus";
		public const string ROTATES_USED = "rotates_used";
		public const string DAYS_REMAINING = "days_remaining";
		public const string ID = "id";
		public const string CAUSE = "cause";
		public const string ENABLED = "enabled";
		public const string NAME = "name";
		public const string STARS = "stars";
		public const string HIGH_STARS = "high_stars";
		/// <summary>
		/// Names and values differ here: DAILY_SPIN_BONUS sends "bonus" and DAILY_SPIN_DAY sends
		/// "day".
		/// </summary>
		public const string DAILY_SPIN_BONUS = "bonus";
		public const string DAILY_SPIN_DAY = "day";
		public const string PRODUCT_CODE = "product_code";
		public const string PURCHASE_ID = "purchase_id";
		public const string IS_CASH_SPEND = "is_cash_spend";
		public const string COST_CODE = "cost_code";
		public const string COST_TYPE = "cost_type";
		public const string COST_VALUE = "cost_value";
		public const string COST_VALUE_USD = "cost_value_usd";
		/// <summary>
		/// The _new and _old keys are separate strings from product_id, so an event can carry all
		/// three.
		/// </summary>
		public const string PRODUCT_ID_NEW = "product_id_new";
		public const string PRODUCT_ID_OLD = "product_id_old";
		public const string EQUIP = "equip";
		public const string EQUIP_LATER_SHOWN = "later_shown";
		public const string XP_LEVEL = "xp_level";
		public const string CAR_TYPE = "car_type";
		public const string XP_AWARDED = "xp_awarded";
		public const string STATUS = "status";
		public const string NUM_LAPS = "num_laps";
		public const string LAST_LAP = "last_lap";
		public const string LAST_CHANCE_USED = "last_chance_used";
		public const string SKIP_LEVEL_USED = "skip_level_used";
		public const string HINT_USED = "hint_used";
		public const string NEXT_OPTION = "next_option";
		public const string SPEED = "speed";
		public const string TIME_SPENT = "time_spent";
		public const string TIME = "time";
		public const string CURRENT_TIME = "current_time";
		public const string UNLOCK_OFFERED = "unlock_offered";
		/// <summary>
		/// No two constants in this class share a string value.
		/// </summary>
		public const string TOTAL_BEATS = "total_beats";
		public const string LAST_BEAT = "last_beat";
		public const string BEAT_ID = "beat_id";
		public const string SEE_SOLUTION = "see_solution";
		public const string SLOW_DOWN = "slow_down";
		public const string HELPING_HAND = "helping_hand";
	}
}
