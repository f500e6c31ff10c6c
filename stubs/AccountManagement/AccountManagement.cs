// Stand-in for System.DirectoryServices.AccountManagement (missing from Mono; a sign-in service, not rebuilt): only what this project calls, from the machine's current account.

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType { Domain }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType) { }
        public void Dispose() { }
    }

    public class UserPrincipal : IDisposable
    {
        public void Dispose() { }
        public string SamAccountName { get; private set; }
        public string Name { get; private set; }

        public static UserPrincipal Current
        {
            get { return new UserPrincipal { SamAccountName = Environment.UserName, Name = Environment.UserName }; }
        }
    }
}
