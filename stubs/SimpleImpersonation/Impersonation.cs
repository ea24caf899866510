// Stand-in for the SimpleImpersonation library: logging on as another Windows user is not possible here, so the code runs on as the current user.
using System;

namespace SimpleImpersonation
{
    public enum LogonType { Service = 5, NewCredentials = 9 }

    public sealed class Impersonation : IDisposable
    {
        private Impersonation() { }
        public static Impersonation LogonUser(string domain, string username, string password, LogonType logonType) => new Impersonation();
        public void Dispose() { }
    }
}
