// Stand-in for the USB dock driver (CDCComms): a monitor docked or undocked.
namespace CDCComms
{
    public class DockChangeEventArgs
    {
        public enum DockChangeType { Arrived, Removed }

        public DockChangeType DockChange { get; private set; }
        public DockDevice Device { get; private set; }

        public DockChangeEventArgs(DockChangeType change, DockDevice device)
        {
            DockChange = change;
            Device = device;
        }
    }
}
