// Stand-in for the USB pedal and handbrake devices, which are not on this machine: a HidSharp
// HID device with a vendor and product ID, whose stream keeps the reports written to it and gives
// out the input reports handed to it.
namespace Devices
{
    using HidSharp;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    public class StandInDevice : HidDevice
    {
        private readonly int vendorID;
        private readonly int productID;
        private readonly List<byte[]> written = new List<byte[]>();
        internal readonly BlockingCollection<byte[]> Input = new BlockingCollection<byte[]>();

        public StandInDevice(int vendorID, int productID)
        {
            this.vendorID = vendorID;
            this.productID = productID;
        }

        /// <summary>
        /// The stream that was opened last.
        /// </summary>
        public StandInStream Stream { get; private set; }

        public override int VendorID
        {
            get { return vendorID; }
        }

        public override int ProductID
        {
            get { return productID; }
        }

        public override int ReleaseNumberBcd
        {
            get { return 0; }
        }

        public override string DevicePath
        {
            get { return "stand-in/" + vendorID + "/" + productID; }
        }

        /// <summary>
        /// Every report written to the device so far, in order.
        /// </summary>
        public byte[][] Written
        {
            get { lock (written) return written.ToArray(); }
        }

        /// <summary>
        /// Hands the device an input report; the first byte is its report ID.
        /// </summary>
        public void Receive(params byte[] inputReport)
        {
            Input.Add(inputReport);
        }

        internal void Keep(byte[] outputReport)
        {
            lock (written) written.Add(outputReport);
        }

        public override string GetFileSystemName()
        {
            return DevicePath;
        }

        public override int GetMaxInputReportLength()
        {
            return 64;
        }

        public override int GetMaxOutputReportLength()
        {
            return 64;
        }

        public override int GetMaxFeatureReportLength()
        {
            return 0;
        }

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            return Stream = new StandInStream(this);
        }
    }
}
