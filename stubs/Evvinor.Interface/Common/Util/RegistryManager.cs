// Stand-in for the Evvinor host's registry helper: the root key under which the host and its plug-ins keep settings.
namespace Evvinor.Common.Util
{
    public static class RegistryManager
    {
        public static string Root
        {
            get { return @"HKEY_CURRENT_USER\Software\Evvinor"; }
        }
    }
}
