// The view models share static flags and the device list of HIDInterface.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
