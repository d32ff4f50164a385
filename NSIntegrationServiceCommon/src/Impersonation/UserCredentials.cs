using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Impersonation
{
	/// <summary>
	/// The credentials of a Windows user (DOMAIN\user or user) that can be logged on
	/// to obtain an access token for impersonation.
	/// </summary>
	public class UserCredentials
	{
		private readonly string domain;
		private readonly string userName;
		private readonly string password;

		public UserCredentials(string userName, string password)
		{
			int separator = userName.IndexOf('\\');
			this.domain = separator < 0 ? null : userName.Substring(0, separator);
			this.userName = userName.Substring(separator + 1);
			this.password = password;
		}

		/// <summary>
		/// Logs the user on and returns the access token; throws a <see cref="Win32Exception"/> when the logon fails.
		/// </summary>
		public SafeAccessTokenHandle LogonUser(LogonType logonType, LogonProvider logonProvider)
		{
			SafeAccessTokenHandle token;
			if (!NativeLogonUser(userName, domain, password, logonType, logonProvider, out token))
			{
				// SetLastError on the import keeps the logon failure code available; it has to be
				// read right after the failed call, before another native call overwrites it.
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return token;
		}

		[DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool NativeLogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
			LogonType dwLogonType, LogonProvider dwLogonProvider, out SafeAccessTokenHandle phToken);
	}
}
