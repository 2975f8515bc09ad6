// Stand-in for the USB pedal and handbrake devices, which are not on this machine: the open
// stream of a stand-in device.
namespace Devices
{
    using HidSharp;
    using System;
    using System.IO;
    using System.Threading;
    public class StandInStream : HidStream
    {
        private readonly StandInDevice device;
        private readonly CancellationTokenSource closed = new CancellationTokenSource();

        public StandInStream(StandInDevice device) : base(device)
        {
            this.device = device;
        }

        public override int ReadTimeout { get; set; }

        public override int WriteTimeout { get; set; }

        /// <summary>
        /// Waits until an input report is handed to the device or the stream is closed.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] inputReport;
            try
            {
                inputReport = device.Input.Take(closed.Token);
            }
            catch (OperationCanceledException)
            {
                throw new IOException("The stream is closed.");
            }
            int length = Math.Min(count, inputReport.Length);
            Array.Copy(inputReport, 0, buffer, offset, length);
            return length;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (closed.IsCancellationRequested) throw new IOException("The stream is closed.");
            byte[] outputReport = new byte[count];
            Array.Copy(buffer, offset, outputReport, 0, count);
            device.Keep(outputReport);
        }

        public override void GetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override void SetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            closed.Cancel();
            base.Dispose(disposing);
        }
    }
}
