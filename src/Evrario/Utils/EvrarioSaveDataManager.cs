namespace Evrario.Utils
{
	/// <summary>
	/// The framework's save manager: creates the base buckets (the general one included) before
	/// the saved values are loaded; subclasses add theirs in CreateBuckets.
	/// </summary>
	public class EvrarioSaveDataManager : SaveDataManager
	{
		protected override void Init()
		{
			CreateBuckets();
			base.Init();
		}

		protected virtual void CreateBuckets()
		{
			AddBucket(new BucketGeneral(), true);
		}
	}
}
