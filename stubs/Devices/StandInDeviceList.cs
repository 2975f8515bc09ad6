// Stand-in for the USB pedal and handbrake devices, which are not on this machine: a HidSharp
// device list that holds the stand-in devices a test or a try puts into it.
namespace Devices
{
    using HidSharp;
    using System.Collections.Generic;
    using System.Linq;
    public class StandInDeviceList : DeviceList
    {
        public readonly List<StandInDevice> Devices = new List<StandInDevice>();

        public override bool AreDriversBeingInstalled
        {
            get { return false; }
        }

        public override IEnumerable<Device> GetAllDevices()
        {
            lock (Devices) return Devices.ToList();
        }

        /// <summary>
        /// Puts the device back into the list, as when it is plugged in again.
        /// </summary>
        public void Plug(StandInDevice device)
        {
            lock (Devices) Devices.Add(device);
        }

        /// <summary>
        /// Takes the device out of the list and closes its stream, as when it is unplugged.
        /// </summary>
        public void Unplug(StandInDevice device)
        {
            lock (Devices) Devices.Remove(device);
            device.Stream?.Close();
        }
    }
}
