namespace Core.Utils
{
	/// <summary>
	/// Owns the device settings and asks for the country code once at start.
	/// </summary>
	public class DeviceSettingsManager : MonoSingleton<DeviceSettingsManager>
	{
		private DeviceSettings m_settings;

		public DeviceSettings Settings
		{
			get { return m_settings; }
		}

		protected override void Init()
		{
			m_settings = new DeviceSettings(this);
			m_settings.RequestCountryCode();
		}
	}
}
