/*
 * Extension methods map a prestige ball's type to its entry in the game settings and read its
 * display order from that entry.
 */
using FalafelServerObjects;

public static class ScriptablePrestigeBallExtensions
{
    public static FalafelGameSettings.PrestigeBallSettings.PrestigeBall GetSettings(this ScriptablePrestigeBall obj)
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        // A null object or an unlisted type returns null.
        if (obj != null)
        {
            switch (obj.type)
            {
                case ScriptablePrestigeBall.Type.FIRE:
                    return settings.prestigeBallSettings.fire;
                case ScriptablePrestigeBall.Type.ENERGY:
                    return settings.prestigeBallSettings.energy;
                case ScriptablePrestigeBall.Type.DISCO:
                    return settings.prestigeBallSettings.disco;
                case ScriptablePrestigeBall.Type.RAINBOW:
                    return settings.prestigeBallSettings.rainbow;
                case ScriptablePrestigeBall.Type.EYEBALL:
                    return settings.prestigeBallSettings.eyeball;
            }
        }

        return null;
    }

    public static int GetOrder(this ScriptablePrestigeBall obj)
    {
        // Falls back to 0 when GetSettings finds no entry, including for a null object, since an
        // extension call on null still runs.
        FalafelGameSettings.PrestigeBallSettings.PrestigeBall setting = obj.GetSettings();

        if (setting != null)
        {
            return setting.order;
        }

        return 0;
    }
}
