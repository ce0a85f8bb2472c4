// Stand-in for the USB dock driver (CDCComms): one message to or from a docked monitor.
namespace CDCComms
{
    public class DeviceMessage
    {
        public delegate void MessageReceivedEventHandler(DeviceMessage m);

        public byte Command { get; set; }
        public byte[] Data { get; set; }
        /// <summary>Milliseconds to wait for the reply before MessageFailedEvent.</summary>
        public int Timeout { get; set; }

        public DeviceMessage()
        {
            Timeout = 5000;
        }
    }
}
