using System;

namespace Impersonation
{
	/// <summary>
	/// Specifies the security package to use while negotiating the credentials
	/// during the logon process.
	/// </summary>
	public enum LogonProvider
	{
        /// <summary>
        /// Use the standard logon provider for the system.
        /// The default security provider is Negotiate, unless you pass NULL for the domain name 
        /// and the user name is not in UPN format. In this case, the default provider is NTLM.  
        /// </summary>
        Default = 0,

		/// <summary>
		/// This logon provider has been deprecated and should no longer be used.
		/// </summary>
		[Obsolete("This logon provider has been deprecated and should no longer be used.")]
		WINNT35 = 1,

		/// <summary>
		/// Use the NTLM logon provider.
		/// </summary>
		[Obsolete("This enumeration value is obsolete.  To use this provider, specify LogonProvider.NTLM instead.")]
		WINNT40 = NTLM,

		/// <summary>
		/// Use the negotiate logon provider.
		/// </summary>
		[Obsolete("This enumeration value is obsolete.  To use this provider, specify LogonProvider.Negotiate instead.")]
		WINNT50 = Negotiate,


        /// <summary>
        /// Use the NTLM logon provider.
        /// </summary>
        NTLM = 2,

        /// <summary>
        /// Use the negotiate logon provider.
        /// </summary>
        Negotiate = 3
        
	}
}
