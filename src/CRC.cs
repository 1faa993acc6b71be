namespace CheckSum
{
    /// <summary>
    /// CRC-8 with polynomial 0x07, initial value 0 and no final XOR. Run over data followed by its
    /// own CRC byte, it comes out 0, which is how received frames and tag areas are tested.
    /// </summary>
    public class CRC
    {
        public byte GetChecksum(byte[] buf, uint start, uint end)
        {
            byte crc = 0;
            for (uint i = start; i < end; i++)
            {
                crc ^= buf[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (byte)(((crc & 0x80) != 0) ? ((crc << 1) ^ 0x07) : (crc << 1));
                }
            }
            return crc;
        }
    }
}
