/*
 * Holds a device firmware version string and its IsMgm flag, both fixed at construction.
 */
using Device;

namespace DorsaRia.FiscalStorage
{
    public class SoftwareDescription
    {
        public string Version { get; }
        public bool IsMgm { get; }

        public SoftwareDescription(string version, bool isMgm)
        {
            Version = version;
            IsMgm = isMgm;
        }
    }
}
