using System;

namespace Core.Debugging
{
	/// <summary>
	/// Debug settings: the enum whose values name the systems that log.
	/// </summary>
	public static class Debugger
	{
		private static Type s_systemsEnum;
		private static object s_settings;

		public static void Init(Type systemsEnum, object settings)
		{
			s_systemsEnum = systemsEnum;
			s_settings = settings;
		}
	}
}
