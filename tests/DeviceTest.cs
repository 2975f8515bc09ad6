namespace AlveRio.Tests
{
    using AlveRio.HID;
    using Devices;
    using System;
    using System.Threading;
    using Xunit;
    /// <summary>
    /// Puts a stand-in device into the list that HIDInterface looks in, before a view model is made.
    /// </summary>
    public abstract class DeviceTest
    {
        protected readonly StandInDeviceList list = new StandInDeviceList();
        protected readonly StandInDevice device;

        protected DeviceTest(int vendorID, int productID)
        {
            device = new StandInDevice(vendorID, productID);
            list.Devices.Add(device);
            HIDInterface.Devices = list;
        }

        /// <summary>
        /// A 52-byte output report that starts with these bytes.
        /// </summary>
        protected static byte[] Report(params byte[] head)
        {
            byte[] report = new byte[52];
            head.CopyTo(report, 0);
            return report;
        }

        protected static void WaitFor(Func<bool> condition)
        {
            Assert.True(SpinWait.SpinUntil(condition, 10000));
        }
    }
}
