using UnityEngine;
using Core.Utils;

/// <summary>
/// Haptic feedback: each kind of impact is a device call to the haptics plugin.
/// </summary>
public class HapticFeedbackManager : MonoSingleton<HapticFeedbackManager>
{
	private const string PLUGIN_CLASS = "com.plugins.haptics.HapticFeedback";

	public class Haptic
	{
		private string m_style;

		public Haptic(string style)
		{
			m_style = style;
		}

		/// <summary>
		/// force is passed on to the plugin with the impact style.
		/// </summary>
		public void Trigger(bool force = false)
		{
			new AndroidJavaClass(PLUGIN_CLASS).CallStatic("Trigger", m_style, force);
		}
	}

	public static readonly Haptic LIGHT_IMPACT_HAPTIC = new Haptic("LIGHT_IMPACT");
	public static readonly Haptic MEDIUM_IMPACT_HAPTIC = new Haptic("MEDIUM_IMPACT");
}
