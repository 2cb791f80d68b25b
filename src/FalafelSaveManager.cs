/*
 * Adds the gameplay and stats buckets to the base save manager and raises a pre-pause gameplay
 * event before base pause or quit handling.
 */
using UnityEngine;
using Evrario.Utils;
using Core.Events;
using Core.Utils;

public class FalafelSaveManager : EvrarioSaveDataManager
{
    public static FalafelSaveManager Instance
    {
        get
        {
            // The singleton is stored as SaveDataManager and fetched typed as this subclass.
            return MonoSingleton<SaveDataManager>.GetTypedInstance<FalafelSaveManager>();
        }
    }

	protected override void CreateBuckets ()
	{
		base.CreateBuckets ();
		
		AddBucket( new BucketGameplay(), false );
		AddBucket( new BucketStats(), false );
	}

    protected override void OnApplicationPause(bool pause)
    {
        GameplayEvents.SendPrePauseEvent(pause);
        base.OnApplicationPause(pause);
    }

    protected override void OnApplicationQuit()
    {
        // Quitting is reported to listeners as a pause.
        GameplayEvents.SendPrePauseEvent(true);
        base.OnApplicationQuit();
    }
}
