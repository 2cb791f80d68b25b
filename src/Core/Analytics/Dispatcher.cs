namespace Core.Analytics
{
	/// <summary>
	/// Entry point for analytics events: each event is handed to the Handler's queue.
	/// </summary>
	public static class Dispatcher
	{
		public class Param
		{
			public string name;
			public object value;

			public Param()
			{
			}

			public Param(string name, object value)
			{
				this.name = name;
				this.value = value;
			}
		}

		public static void SendEvent(string eventName, params Param[] parameters)
		{
			Handler.QueueEvent(eventName, parameters);
		}

		public static void SendEvent(string eventName, string paramName, object paramValue)
		{
			SendEvent(eventName, new Param(paramName, paramValue));
		}
	}
}
