/*
 * Runs a HandBrakeVM against one StandInDevice in the shared HIDInterface list and checks its log,
 * its shown values and the reports it writes. Each test begins only once the background connection
 * is up. Expected writes are whole 52-byte reports. The config report is 3, 2, then ButtonTrigger,
 * ButtomDZ, FilterLevels, the six points and MaxForce, with defaults 0, 2, 20, 0 to 100 by 20, and
 * 10.
 */
namespace AlveRio.Tests
{
    using AlveRio.ViewModel;
    using System;
    using System.Linq;
    using Xunit;
    public class HandBrakeVMTests : DeviceTest, IDisposable
    {
        private readonly HandBrakeVM vm;

        /// <summary>
        /// These IDs must be the ones the view model connects with, or the DeviceStatus wait below
        /// fails after 10 seconds.
        /// </summary>
        public HandBrakeVMTests() : base(2, 2023)
        {
            vm = new HandBrakeVM();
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
            // Unplugging closes the StandInStream, so the blocked Read throws and the connect loop
            // reports false.
            list.Unplug(device);
            WaitFor(() => vm.Operation.EndsWith("->Device disconnected\n"));
            Assert.False(vm.DeviceStatus);
        }

        [Fact]
        public void ShowsButtonAndPositionsInPercent()
        {
            // This is report ID 1, then a button byte and two positions sent low byte first:
            // 0x8000 = 32768 shows as 50 and 0x3333 = 13107 as 20.
            device.Receive(1, 1, 0x00, 0x80, 0x33, 0x33);
            WaitFor(() => vm.HandBrakeInitData == "20");
            Assert.True(vm.ButtonStatus);
            Assert.Equal("50", vm.HandBrakeData);
        }

        [Fact]
        public void EachSettingSendsTheConfig()
        {
            vm.ButtonTrigger = 1;
            // Setting ButtonTrigger alone writes the full config report, with the new 1 in its
            // third byte.
            Assert.Equal(Report(3, 2, 1, 2, 20, 0, 20, 40, 60, 80, 100, 10), device.Written.Last());
            vm.MaxForce = "12";
            vm.HandBrakeOutput60 = 66;
            Assert.Equal(Report(3, 2, 1, 2, 20, 0, 20, 40, 66, 80, 100, 12), device.Written.Last());
            Assert.Equal(new[] { 0, 20, 40, 66, 80, 100 }, vm.HandBrakeSeries);
            vm.HandBrakeSelectPreset = 5;
            // Preset 5 replaces all six points, including the edited 66, and sends them with the
            // kept MaxForce 12.
            Assert.Equal(Report(3, 2, 1, 2, 20, 0, 8, 25, 50, 76, 100, 12), device.Written.Last());
            Assert.Equal(new[] { 0, 8, 25, 50, 76, 100 }, vm.HandBrakeSeries);
        }

        [Fact]
        public void AppliesTheDevicesConfigWithoutSendingItBack()
        {
            vm.ReadConfig.Execute(null);
            Assert.Equal(Report(3, 4), device.Written.Last());
            int sent = device.Written.Length;
            // The reply is report ID 2, carrying the config fields in the same order as the bytes
            // after 3, 2 in the config report.
            device.Receive(2, 1, 3, 4, 0, 10, 30, 70, 90, 99, 15);
            WaitFor(() => HandBrakeVM.ReadDeviceConfigFlag);
            // Applying the reply sets the properties without echoing a config report back.
            Assert.Equal(sent, device.Written.Length);
            Assert.Equal(new[] { "1", "3", "4", "15" },
                new[] { vm.ButtonTrigger.ToString(), vm.HandBrakeButtomDZ, vm.HandBrakeFilterLevels, vm.MaxForce });
            Assert.Equal(new[] { 0, 10, 30, 70, 90, 99 }, vm.HandBrakeSeries);
            vm.HandBrakeButtomDZ = "5";
            Assert.Equal(Report(3, 2, 1, 5, 4, 0, 10, 30, 70, 90, 99, 15), device.Written.Last());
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
            vm.MaxForce = "12";
            Assert.Equal(Report(3, 2, 0, 2, 20, 0, 20, 40, 60, 80, 100, 12), device.Written.Last());
            vm.ReadConfig.Execute(null);
            list.Unplug(device);
            WaitFor(() => !vm.DeviceStatus);
            list.Plug(device);
            WaitFor(() => vm.DeviceStatus);
            vm.MaxForce = "13";
            Assert.Equal(Report(3, 2, 0, 2, 20, 0, 20, 40, 60, 80, 100, 13), device.Written.Last());
        }

        [Fact]
        public void AFieldThatIsNotANumberHoldsTheConfigBackUntilItIsOne()
        {
            int sent = device.Written.Length;
            // An empty MaxForce holds back every config write, including the one for the point
            // edit below.
            vm.MaxForce = "";
            vm.HandBrakeOutput20 = 30;
            Assert.Equal(sent, device.Written.Length);
            vm.MaxForce = "12";
            // Once MaxForce is a number again, the held-back point 30 goes out with it.
            Assert.Equal(Report(3, 2, 0, 2, 20, 0, 30, 40, 60, 80, 100, 12), device.Written.Last());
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
            vm.HandBrakeSelectPreset = 3;
            vm.MaxForce = "30";
            vm.DefaultConfig.Execute(null);
            // DefaultConfig undoes both preset 3 and MaxForce 30 and sends the defaults.
            Assert.Equal(Report(3, 2, 0, 2, 20, 0, 20, 40, 60, 80, 100, 10), device.Written.Last());
            vm.GoToActivate.Execute(null);
            Assert.Equal(Report(3, 6), device.Written.Last());
        }

        [Fact]
        public void SendsNothingWhileDisconnectedAndPresetZeroKeepsThePoints()
        {
            vm.HandBrakeOutput20 = 33;
            // The count is taken before preset 0, so choosing that preset must write nothing
            // either.
            int sent = device.Written.Length;
            vm.HandBrakeSelectPreset = 0;
            Assert.Equal(33, vm.HandBrakeOutput20);
            // DeviceStatus is cleared by hand while the stream stays open; that alone must stop
            // the writes.
            vm.DeviceStatus = false;
            vm.MaxForce = "7";
            vm.SaveConfig.Execute(null);
            Assert.Equal(sent, device.Written.Length);
        }
    }
}
