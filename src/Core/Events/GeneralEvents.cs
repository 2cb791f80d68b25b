namespace Core.Events
{
	/// <summary>
	/// Static event hub for app-wide events. Each Send method checks for null so that raising an
	/// event with no subscribers does nothing.
	/// </summary>
	public class GeneralEvents
	{
		public delegate void GenericEvent();

		/// <summary>
		/// The system back key (Escape); PopupBase closes the top popup on it.
		/// </summary>
		public static event GenericEvent SystemBackPressed;
		public static void SendSystemBackPressedEvent()
		{
			if (SystemBackPressed != null)
			{
				SystemBackPressed();
			}
		}
	}
}
