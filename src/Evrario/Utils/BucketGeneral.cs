using System.Collections.Generic;

namespace Evrario.Utils
{
	/// <summary>
	/// Holds every saved key that no other bucket registers, so it registers none itself.
	/// </summary>
	public class BucketGeneral : BucketBase
	{
		private const string BUCKET_KEY = "BUCKET_GENERAL";

		public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
		{
		}

		public override string GetBucketKey()
		{
			return BUCKET_KEY;
		}
	}
}
