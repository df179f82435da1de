// Stand-in for the licence server, which can't be reached here: it refuses every key.
namespace Licensing
{
	internal static class LicenseServer
	{
		public static bool Register(string key)
		{
			return false;
		}
	}
}
