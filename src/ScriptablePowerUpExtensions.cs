/*
 * Extension methods read a power-up's duration and display order from the game settings by mapping
 * each power-up type to its settings entry, and a helper formats countdown text. GetDuration and
 * GetOrder both go through GetPowerUpSetting and return 0 when it finds no entry.
 */
using System;
using FalafelServerObjects;
using Core.Utils;
using Core.Localisation;

public static class ScriptablePowerUpExtensions
{
    public static int GetDuration(this ScriptablePowerUp obj)
    {
        FalafelGameSettings.PowerUpSettings.BaseSetting setting = obj.GetPowerUpSetting();

        if (setting != null)
        {
            return setting.duration;
        }

        return 0;
    }

    public static int GetOrder(this ScriptablePowerUp obj)
    {
        // During the tutorial's power-up step MAKE_IT_RAIN, the power-up the hand points at, gets
        // order -1 instead of its configured order.
        if (FTUE.Instance.CurrentTutorial() == FTUE.POWER_UP_TUTORIAL && obj.type == ScriptablePowerUp.Type.MAKE_IT_RAIN)
        {
            return -1;
        }

        FalafelGameSettings.PowerUpSettings.BaseSetting setting = obj.GetPowerUpSetting();

        if (setting != null)
        {
            return setting.order;
        }

        return 0;
    }

    public static FalafelGameSettings.PowerUpSettings.BaseSetting GetPowerUpSetting(this ScriptablePowerUp obj)
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        // A null object or a type not listed below gives null; the settings are fetched first
        // either way.
        if (obj != null)
        {
            switch (obj.type)
            {
                case ScriptablePowerUp.Type.MAKE_IT_RAIN:
                    return settings.powerUpSettings.makeItRain;
                case ScriptablePowerUp.Type.DOUBLE_PROFIT:
                    return settings.powerUpSettings.doubleProfit;
                case ScriptablePowerUp.Type.DOUBLE_DAMAGE:
                    return settings.powerUpSettings.doubleDamage;
                case ScriptablePowerUp.Type.BOUNCY_BALLS:
                    return settings.powerUpSettings.bouncyBalls;
                case ScriptablePowerUp.Type.BIGGER_BALLS:
                    return settings.powerUpSettings.biggerBalls;
                case ScriptablePowerUp.Type.DOUBLE_FIRE:
                    return settings.powerUpSettings.doubleFire;
                case ScriptablePowerUp.Type.IAP_DOUBLE_REVENUE:
                    return settings.powerUpSettings.iapDoubleProfit;
            }
        }

        return null;
    }

    /// <summary>
    /// Get time in format: Ss, MmSs or HhMmSs depending on given seconds value.
    /// </summary>
    /// <param name="seconds"> Seconds to convert. </param>
    public static string GetRemainingTimeAsString(int seconds)
    {
        string text = string.Empty;
        // Hours come from TotalHours, so days roll into hours, e.g. 90061 seconds gives 25h 1m 1s,
        // 3725 gives 1h 2m 5s, 125 gives 2m 5s, and anything under 60, negatives included, gives
        // the seconds text alone.
        TimeSpan ts = TimeSpan.FromSeconds(seconds);
        int s = ts.Seconds;
        int m = ts.Minutes;
        int h = (int)ts.TotalHours;

        // All three parts are formatted from localised templates before the case is chosen.
        string sText = string.Format(TextManager.Get("PowerUpBar.CountDown"), s);
        string mText = string.Format(TextManager.Get("PowerUpBar.CountDownm"), m);
        string hText = string.Format(TextManager.Get("PowerUpBar.CountDownh"), h);

        if (ts.TotalMinutes < 1)
        {
            text = sText;
        }
        else if (ts.TotalHours < 1)
        {
            text = mText + sText;
        }
        else
        {
            text = hText + mText + sText;
        }

        return text;
    }
}
