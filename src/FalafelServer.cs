using Core.Utils;

/// <summary>
/// The game's server client: the framework's Server singleton, reached under this game's name.
/// </summary>
public class FalafelServer : EvrarioServer.Server
{
	public static new FalafelServer Instance
	{
		get { return MonoSingleton<EvrarioServer.Server>.GetTypedInstance<FalafelServer>(); }
	}
}
