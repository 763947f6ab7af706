// Stand-in: impersonating another Windows account is a sign-in service that is not had here.
// The logon always succeeds and the caller goes on under this program's own account.
namespace AlneNo.SmartBatch.Util
{
	public class ImpersonationUtil
	{
		public static bool Impersonate(string user, string password, string domain)
		{
			return true;
		}

		public static void UnImpersonate()
		{
		}
	}
}
