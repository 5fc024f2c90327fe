/*
 * Fixed event name strings, static readonly rather than const, so callers read them at run time
 * instead of compiling the values in.
 */
namespace ParentApp.Core.Constants
{
    public static class BRANELORAppEvent
    {
        public static readonly string MigrateAccounts = "Migrate Accounts";
        public static readonly string SignIn = "Sign In";
        public static readonly string SwitchStudent = "Switch Student";
        public static readonly string SwitchAccount = "Switch Account";
        public static readonly string SignOut = "Sign Out";
        public static readonly string ResetApp = "Reset App";
    }
}
