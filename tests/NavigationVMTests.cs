/*
 * Checks that NavigationVM starts on a PedalsVM and that each page command swaps in a view model
 * of that page.
 */
namespace AlveRio.Tests
{
    using AlveRio.HID;
    using AlveRio.ViewModel;
    using Devices;
    using Xunit;
    public class NavigationVMTests
    {
        [Fact]
        public void PageButtonsPutANewViewModelOfTheirPage()
        {
            // No device, so closing these pages reports no loss to the other tests' view models.
            HIDInterface.Devices = new StandInDeviceList();
            NavigationVM navigation = new NavigationVM();
            PedalsVM first = Assert.IsType<PedalsVM>(navigation.CurrentView);
            navigation.OpenHandBrakePage.Execute(null);
            HandBrakeVM handBrake = Assert.IsType<HandBrakeVM>(navigation.CurrentView);
            navigation.OpenPedalPage.Execute(null);
            PedalsVM second = Assert.IsType<PedalsVM>(navigation.CurrentView);
            // Going back to the pedal page makes a new PedalsVM rather than reusing the first one.
            Assert.NotSame(first, second);
            // Every view model made here is closed, whether it is shown or not.
            first.CloseConnect();
            handBrake.CloseConnect();
            second.CloseConnect();
        }
    }
}
