namespace AlveRio.HID
{
    /// <summary>
    /// One input report from a device: its ID (the first byte) and the data bytes after it.
    /// </summary>
    public class report
    {
        public readonly byte reportID;
        public readonly byte[] reportBuff;

        public report(byte id, byte[] buff)
        {
            reportID = id;
            reportBuff = buff;
        }
    }
}
