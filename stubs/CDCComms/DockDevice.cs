// Stand-in for the USB dock driver (CDCComms): one docked monitor, a file in the dock folder.
namespace CDCComms
{
    public class DockDevice
    {
        /// <summary>The monitor's file in the dock folder.</summary>
        public string DevicePath { get; private set; }

        public DockDevice(string path)
        {
            DevicePath = path;
        }
    }
}
