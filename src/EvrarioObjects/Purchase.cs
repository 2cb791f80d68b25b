using System;

namespace EvrarioObjects
{
	/// <summary>
	/// A purchase the server verified.
	/// </summary>
	[Serializable]
	public class Purchase
	{
		public string productCode;
	}
}
