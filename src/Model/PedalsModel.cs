/*
 * Holds the pedal page's values as plain properties with no change notification: first the shared
 * device status, log and calibrate-button fields, then one block each for clutch, brake and
 * throttle. Each block has its Data and InitData position text, dead zones, filter level, a preset
 * number and six curve points. Settings entered as text are strings so they can hold non-numbers,
 * while presets and points are ints.
 */
namespace AlveRio.Model
{
    /// <summary>
    /// The values of the pedal page: device state, log, positions and each pedal's settings.
    /// </summary>
    public class PedalsModel
    {
        public string Operation { get; set; }
        public bool DeviceStatus { get; set; }
        public bool CalibrateButtonEnable { get; set; }

        public string ClutchData { get; set; }
        public string ClutchInitData { get; set; }
        public string ClutchTopDZ { get; set; }
        public string ClutchButtomDZ { get; set; }
        public string ClutchFilterLevels { get; set; }
        public int ClutchSelectPreset { get; set; }
        /// <summary>
        /// These are the curve points, in rising order of their suffix from 0 to 100.
        /// </summary>
        public int ClutchOutput0 { get; set; }
        public int ClutchOutput20 { get; set; }
        public int ClutchOutput40 { get; set; }
        public int ClutchOutput60 { get; set; }
        public int ClutchOutput80 { get; set; }
        public int ClutchOutput100 { get; set; }

        /// <summary>
        /// Only the brake block has MaxForce and no TopDZ; in the tests its config report has no
        /// top dead zone byte and ends with two MaxForce bytes.
        /// </summary>
        public string BrakeData { get; set; }
        public string BrakeInitData { get; set; }
        public string MaxForce { get; set; }
        public string BrakeButtomDZ { get; set; }
        public string BrakeFilterLevels { get; set; }
        public int BrakeSelectPreset { get; set; }
        public int BrakeOutput0 { get; set; }
        public int BrakeOutput20 { get; set; }
        public int BrakeOutput40 { get; set; }
        public int BrakeOutput60 { get; set; }
        public int BrakeOutput80 { get; set; }
        public int BrakeOutput100 { get; set; }

        public string ThrottleData { get; set; }
        public string ThrottleInitData { get; set; }
        public string ThrottleTopDZ { get; set; }
        public string ThrottleButtomDZ { get; set; }
        public string ThrottleFilterLevels { get; set; }
        public int ThrottleSelectPreset { get; set; }
        public int ThrottleOutput0 { get; set; }
        public int ThrottleOutput20 { get; set; }
        public int ThrottleOutput40 { get; set; }
        public int ThrottleOutput60 { get; set; }
        public int ThrottleOutput80 { get; set; }
        public int ThrottleOutput100 { get; set; }
    }
}
