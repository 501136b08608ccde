// Stand-in for SimpleImpersonation.Impersonation (SimpleImpersonation library, not served here).
// Windows logon (LogonUser) does not exist under Mono: the code inside the using block runs as
// the current user. The logon type is the project's own SimpleImpersonation.LogonType enum (in
// FASTER.Application), taken here as an Enum so this assembly does not depend on the project.
using System;

namespace SimpleImpersonation
{
    public sealed class Impersonation : IDisposable
    {
        private Impersonation(string domain, string username, Enum logonType)
        {
            this.Domain = domain;
            this.Username = username;
            this.LogonType = logonType;
        }

        /// <summary>The requested account, e.g. for logging.</summary>
        public string Domain { get; }

        public string Username { get; }

        public Enum LogonType { get; }

        /// <summary>Starts a block that would run as domain\username; here it runs as the current user.</summary>
        public static Impersonation LogonUser(string domain, string username, string password, Enum logonType)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentException("A user name is required.", nameof(username));
            }

            return new Impersonation(domain, username, logonType);
        }

        public void Dispose()
        {
        }
    }
}
