namespace AlveRio.HID
{
    using HidSharp;
    using System;
    using System.Linq;
    using System.Threading;
    /// <summary>
    /// Talks to one USB HID device through HidSharp. AutoConnect looks for it on a background
    /// thread, reports whether it is connected and hands on every input report; Send writes an
    /// output report to it.
    /// </summary>
    public class HIDInterface
    {
        public struct HidDevice
        {
            public int vID;
            public int pID;
            public string serial;
        }
        public delegate void DelegateStatusConnected(object sender, bool isConnect);
        public delegate void DelegateDataReceived(object sender, report e);
        public DelegateStatusConnected StatusConnected;
        public DelegateDataReceived DataReceived;

        /// <summary>
        /// The devices that AutoConnect looks in: this machine's, unless another list is set.
        /// </summary>
        public static DeviceList Devices = DeviceList.Local;

        private readonly ManualResetEvent stopped = new ManualResetEvent(false);
        private HidStream stream;

        public void AutoConnect(HidDevice device)
        {
            stopped.Reset();
            new Thread(() => Connect(device)) { IsBackground = true }.Start();
        }

        public void StopAutoConnect()
        {
            stopped.Set();
            stream?.Close();
        }

        /// <summary>
        /// Writes data as one output report; data[0] is the report ID.
        /// </summary>
        public bool Send(byte[] data)
        {
            HidStream current = stream;
            if (current == null) return false;
            try
            {
                current.Write(data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// While the device is absent, or once it is lost, reports false and looks again about
        /// once a second.
        /// </summary>
        private void Connect(HidDevice device)
        {
            while (!stopped.WaitOne(0))
            {
                string serial = string.IsNullOrEmpty(device.serial) ? null : device.serial;
                HidSharp.HidDevice found = Devices.GetHidDevices(device.vID, device.pID, null, serial).FirstOrDefault();
                HidStream opened;
                if (found != null && found.TryOpen(out opened))
                {
                    opened.ReadTimeout = Timeout.Infinite;
                    stream = opened;
                    StatusConnected?.Invoke(this, true);
                    try
                    {
                        while (!stopped.WaitOne(0))
                        {
                            byte[] buffer = opened.Read();
                            DataReceived?.Invoke(this, new report(buffer[0], buffer.Skip(1).ToArray()));
                        }
                    }
                    catch (Exception)
                    {
                        // The device was lost or its stream closed.
                    }
                    stream = null;
                    opened.Close();
                }
                StatusConnected?.Invoke(this, false);
                stopped.WaitOne(1000);
            }
        }
    }
}
