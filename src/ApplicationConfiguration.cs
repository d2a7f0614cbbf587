namespace SideTranslate;

// The .NET 6+ SDK generates this class; net48 gets it written out with the two calls that exist there.
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
