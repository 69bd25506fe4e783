using System.Runtime.InteropServices;
using MITAZO.USB;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MITAZO.Tests
{
    /// <summary>
    /// Plugs a kit into the stand-ins, which share one state and read their settings through
    /// libc's getenv; Environment.SetEnvironmentVariable does not reach that on Linux.
    /// </summary>
    internal static class Kit
    {
        public const uint Chip = 0x4B;

        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        public static void Use(string kit, string serial = "abcd")
        {
            setenv("MITAZO_KIT", kit, 1);
            setenv("MITAZO_SI_SERIAL", serial, 1);
        }

        public static T Plug<T>(string kit, string serial = "abcd") where T : PMBus, new()
        {
            Use(kit, serial);
            T bus = new T();
            bus.CheckUSBStatus();
            return bus;
        }
    }
}
