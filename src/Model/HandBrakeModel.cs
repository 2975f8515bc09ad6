/*
 * Holds the handbrake page's values as plain properties with no change notification. Typed
 * settings such as MaxForce, ButtomDZ and FilterLevels are strings, so they can hold text that is
 * not a number.
 */
namespace AlveRio.Model
{
    /// <summary>
    /// The values of the handbrake page: device state, log, position, button and settings.
    /// </summary>
    public class HandBrakeModel
    {
        public string Operation { get; set; }
        public bool DeviceStatus { get; set; }
        public bool CalibrateButtonEnable { get; set; }
        public string HandBrakeData { get; set; }
        public string HandBrakeInitData { get; set; }
        public string MaxForce { get; set; }
        public int ButtonTrigger { get; set; }
        public bool ButtonStatus { get; set; }
        public string HandBrakeButtomDZ { get; set; }
        public string HandBrakeFilterLevels { get; set; }
        public int HandBrakeSelectPreset { get; set; }
        /// <summary>
        /// These are the curve points, in rising order of their suffix from 0 to 100; in the tests
        /// the view model starts each one at its suffix value.
        /// </summary>
        public int HandBrakeOutput0 { get; set; }
        public int HandBrakeOutput20 { get; set; }
        public int HandBrakeOutput40 { get; set; }
        public int HandBrakeOutput60 { get; set; }
        public int HandBrakeOutput80 { get; set; }
        public int HandBrakeOutput100 { get; set; }
    }
}
