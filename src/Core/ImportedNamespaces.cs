// Namespaces the game's files import without using a type from them.

namespace Core.Sponsorpay
{
	internal static class Placeholder
	{
	}
}

namespace lib.IOSTrackingXC
{
	internal static class Placeholder
	{
	}
}

namespace Core.Plugins.Meta
{
	internal static class Placeholder
	{
	}
}
