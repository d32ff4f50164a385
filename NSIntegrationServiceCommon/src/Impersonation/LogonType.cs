namespace Impersonation
{
	/// <summary>
	/// Define the different types of logons that can be performed.
	/// </summary>
	public enum LogonType
	{
		/// <summary>
		/// This logon type is intended for users who will be interactively using the machine.
		///This logon type allows a user to logon interactively with the specified username.
		/// </summary>
        Interactive = 2,

		/// <summary>
		/// This logon type is intended for high performance servers to authenticate plaintext passwords. 
		///The LogonUser function does not cache credentials for this logon type.
		/// </summary>
		Network = 3,

		/// <summary>
		/// This logon type is intended for batch servers, where processes may be executing on behalf of a user without 
		///their direct intervention; or for higher performance servers that process many 
		///plaintext authentication attempts at a time, such as mail or web servers. The LogonUser function does
		///not cache credentials for this logon type.
		/// </summary>
		Batch = 4,

		/// <summary>
		/// Indicates a service-type logon. The account provided must have the service privilege enabled.
		/// </summary>
		Service = 5,

		/// <summary>
		///  This logon type is for GINA DLLs that log on users who will be interactively using the computer. 
		///This logon type can generate a unique audit record that shows when the workstation was unlocked. 
		/// </summary>
		Unlock = 7,

		/// <summary>
		/// This logon type preserves the name and password in the authentication package, 
		///which allows the server to make connections to other network servers while impersonating the client. 
		///A server can accept plaintext credentials from a client, call LogonUser with, 
		///normally, the NetworkCleartext logon type, obtain a token that it can use 
		///to impersonate the client, and use that token to make outbound connections to other network servers.
		/// </summary>
		NetworkCleartext = 8,

		/// <summary>
		/// This logon type allows the caller to clone its current token and specify new credentials 
		/// for outbound connections.
		/// The new logon session has the same local identifier but uses different credentials 
		/// for other network connections. This logon type is supported only by the
        /// <see cref="LogonProvider.Negotiate"/> provider.
		/// </summary>
		NewCredentials = 9
	}
}
