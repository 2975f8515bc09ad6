/*
 * Runs a PedalsVM against one StandInDevice in the shared HIDInterface list and checks its log,
 * its shown positions and the reports it writes. Each pedal has its own config report after 3.
 * Throttle uses 1 with TopDZ, ButtomDZ, FilterLevels and six points, and clutch uses 3 with the
 * same layout. Brake uses 2 with ButtomDZ, FilterLevels, six points and two MaxForce bytes. The
 * tests' defaults are dead zones 2, filter 20 and points 0 to 100 by 20.
 */
namespace AlveRio.Tests
{
    using AlveRio.ViewModel;
    using System;
    using System.Linq;
    using Xunit;
    public class PedalsVMTests : DeviceTest, IDisposable
    {
        private readonly PedalsVM vm;

        /// <summary>
        /// These IDs must match the ones the view model connects with; otherwise the DeviceStatus
        /// wait below fails after 10 seconds.
        /// </summary>
        public PedalsVMTests() : base(0x0001, 0x07E7)
        {
            vm = new PedalsVM();
            WaitFor(() => vm.DeviceStatus);
        }

        public void Dispose()
        {
            vm.CloseConnect();
            // The closed connection reports the loss, which resets the shared read flag.
            WaitFor(() => vm.Operation.EndsWith("->Device disconnected\n"));
        }

        [Fact]
        public void LogsConnectedAndDisconnected()
        {
            WaitFor(() => vm.Operation.Contains("->Device connected\n"));
            // Unplugging closes the StandInStream, so the blocked Read throws and the loss is
            // logged.
            list.Unplug(device);
            WaitFor(() => vm.Operation.EndsWith("->Device disconnected\n"));
            Assert.False(vm.DeviceStatus);
        }

        [Fact]
        public void ShowsLiveAndRawPositionsInPercent()
        {
            // After report ID 1 come six positions sent low byte first: live throttle, brake and
            // clutch, then the Init values. Since 0x1999 = 6553 shows as 9, the percentages are
            // cut, not rounded.
            device.Receive(1, 0x00, 0x80, 0xFF, 0xFF, 0x00, 0x00, 0x99, 0x19, 0x33, 0x33, 0xFE, 0xFF);
            WaitFor(() => vm.ClutchInitData == "99");
            Assert.Equal(new[] { "50", "100", "0", "9", "20" },
                new[] { vm.ThrottleData, vm.BrakeData, vm.ClutchData, vm.ThrottleInitData, vm.BrakeInitData });
        }

        [Fact]
        public void EachSettingSendsItsPedalsConfig()
        {
            vm.ThrottleTopDZ = "5";
            Assert.Equal(Report(3, 1, 5, 2, 20, 0, 20, 40, 60, 80, 100), device.Written.Last());
            vm.MaxForce = "61";
            // A MaxForce of 61 goes out as 0x7C, 0x47 in the brake report, and the same two bytes
            // read back as 61.
            Assert.Equal(Report(3, 2, 2, 20, 0, 20, 40, 60, 80, 100, 0x7C, 0x47), device.Written.Last());
            vm.ClutchOutput40 = 33;
            // A clutch point edit writes the clutch report with 33 in the 40 slot.
            Assert.Equal(Report(3, 3, 2, 2, 20, 0, 20, 33, 60, 80, 100), device.Written.Last());
            Assert.Equal(new[] { 0, 20, 33, 60, 80, 100 }, vm.ClutchSeries);
            vm.BrakeSelectPreset = 4;
            // Preset 4 rewrites the brake points to 0, 40, 70, 85, 95 and 100.
            Assert.Equal(Report(3, 2, 2, 20, 0, 40, 70, 85, 95, 100, 0x7C, 0x47), device.Written.Last());
            Assert.Equal(new[] { 0, 40, 70, 85, 95, 100 }, vm.BrakeSeries);
        }

        [Fact]
        public void AppliesTheDevicesConfigWithoutSendingItBack()
        {
            vm.ReadConfig.Execute(null);
            Assert.Equal(Report(3, 4), device.Written.Last());
            int sent = device.Written.Length;
            // The reply is report ID 2, followed by the throttle, brake and clutch fields back to
            // back in their config-report order.
            device.Receive(2, 1, 2, 3, 0, 10, 30, 70, 90, 100, 4, 5, 0, 5, 15, 30, 60, 100,
                0x7C, 0x47, 6, 7, 8, 0, 8, 25, 50, 76, 99);
            WaitFor(() => PedalsVM.ReadDeviceConfigFlag);
            Assert.Equal(sent, device.Written.Length);
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "61", "6", "7", "8" },
                new[] { vm.ThrottleTopDZ, vm.ThrottleButtomDZ, vm.ThrottleFilterLevels, vm.BrakeButtomDZ,
                    vm.BrakeFilterLevels, vm.MaxForce, vm.ClutchTopDZ, vm.ClutchButtomDZ, vm.ClutchFilterLevels });
            Assert.Equal(new[] { 0, 10, 30, 70, 90, 100 }, vm.ThrottleSeries);
            Assert.Equal(new[] { 0, 5, 15, 30, 60, 100 }, vm.BrakeSeries);
            Assert.Equal(new[] { 0, 8, 25, 50, 76, 99 }, vm.ClutchSeries);
            vm.ClutchFilterLevels = "9";
            // A later clutch edit sends the clutch values taken from the reply.
            Assert.Equal(Report(3, 3, 6, 7, 9, 0, 8, 25, 50, 76, 99), device.Written.Last());
        }

        [Fact]
        public void EditsAreSentAfterAReadThatGetsNoReply()
        {
            list.Unplug(device);
            WaitFor(() => !vm.DeviceStatus);
            // This read is made while unplugged, and the later one just before unplugging; after
            // either, edits must still reach the device.
            vm.ReadConfig.Execute(null);
            list.Plug(device);
            WaitFor(() => vm.DeviceStatus);
            vm.ThrottleTopDZ = "5";
            Assert.Equal(Report(3, 1, 5, 2, 20, 0, 20, 40, 60, 80, 100), device.Written.Last());
            vm.ReadConfig.Execute(null);
            list.Unplug(device);
            WaitFor(() => !vm.DeviceStatus);
            list.Plug(device);
            WaitFor(() => vm.DeviceStatus);
            vm.ThrottleTopDZ = "6";
            Assert.Equal(Report(3, 1, 6, 2, 20, 0, 20, 40, 60, 80, 100), device.Written.Last());
        }

        [Fact]
        public void AFieldThatIsNotANumberHoldsTheConfigBackUntilItIsOne()
        {
            int sent = device.Written.Length;
            // An empty filter level holds back the brake write, including the point edit below,
            // until it is a number again.
            vm.BrakeFilterLevels = "";
            vm.BrakeOutput20 = 30;
            Assert.Equal(sent, device.Written.Length);
            vm.BrakeFilterLevels = "20";
            Assert.Equal(Report(3, 2, 2, 20, 0, 30, 40, 60, 80, 100, 0x50, 0x46), device.Written.Last());
        }

        [Fact]
        public void SavesCalibratesRestoresAndActivates()
        {
            vm.Calibrate.Execute(null);
            Assert.Equal(Report(3, 7, 7), device.Written.Last());
            Assert.False(vm.CalibrateButtonEnable);
            vm.SaveConfig.Execute(null);
            Assert.Equal(Report(3, 5), device.Written.Last());
            Assert.True(vm.CalibrateButtonEnable);
            vm.ThrottleSelectPreset = 3;
            vm.MaxForce = "10";
            vm.DefaultConfig.Execute(null);
            // After DefaultConfig, the brake defaults with MaxForce bytes 0x50, 0x46 are among the
            // writes, and the throttle defaults come last.
            Assert.Contains(Report(3, 2, 2, 20, 0, 20, 40, 60, 80, 100, 0x50, 0x46), device.Written);
            Assert.Equal(Report(3, 1, 2, 2, 20, 0, 20, 40, 60, 80, 100), device.Written.Last());
            vm.GoToActivate.Execute(null);
            Assert.Equal(Report(3, 6), device.Written.Last());
        }

        [Fact]
        public void SendsNothingWhileDisconnectedAndPresetZeroKeepsThePoints()
        {
            vm.ThrottleOutput20 = 33;
            int sent = device.Written.Length;
            vm.ThrottleSelectPreset = 0;
            // Preset 0 leaves the edited point alone and, since the count is taken before it,
            // writes nothing.
            Assert.Equal(33, vm.ThrottleOutput20);
            // Clearing DeviceStatus by hand, with the stream still open, must stop the later
            // writes.
            vm.DeviceStatus = false;
            vm.ThrottleTopDZ = "7";
            vm.SaveConfig.Execute(null);
            Assert.Equal(sent, device.Written.Length);
        }
    }
}
