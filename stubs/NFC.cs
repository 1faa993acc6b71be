// Stand-in for the Gen.V1 USB NFC reader's library (NFC_FUNC.NFC): a reader that connects at the
// first USBconnect, with one LED driver's tag (DriverTag's factory image) always in its field.
// Reads and writes go to that tag's memory.
using System;

namespace NFC_FUNC
{
    public class NFC
    {
        public byte[] g_aryAnswer = new byte[32];
        public byte[] Tag = DriverTag.Factory();
        bool connected;

        public void Init() { }

        public void Exit()
        {
            connected = false;
        }

        public void FieldOff() { }

        // Above 0 while no reader is connected.
        public int USBHandlecheck()
        {
            return connected ? 0 : 1;
        }

        public void USBconnect()
        {
            connected = true;
        }

        // 0 when the tag answers.
        public int Select()
        {
            return connected ? 0 : 1;
        }

        // Eight blocks from block into g_aryAnswer.
        public bool ReadBlock(int block)
        {
            return Copy(Tag, block * 4, g_aryAnswer, 0, 32);
        }

        public bool WriteBlock(int block, byte[] data)
        {
            return Copy(data, 0, Tag, block * 4, 32);
        }

        public bool WriteWord(int block, byte[] data)
        {
            return Copy(data, 0, Tag, block * 4, 4);
        }

        bool Copy(byte[] from, int fromIndex, byte[] to, int toIndex, int count)
        {
            if (!connected || OutOfRange(fromIndex, from, count) || OutOfRange(toIndex, to, count)) return false;
            Array.Copy(from, fromIndex, to, toIndex, count);
            return true;
        }

        static bool OutOfRange(int index, byte[] buf, int count)
        {
            return index < 0 || index + count > buf.Length;
        }
    }
}
