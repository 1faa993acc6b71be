// Stand-in data: the factory image of one LED driver's NFC tag (128 blocks of 4 bytes), laid out as
// FrmMain reads it. Shared by the Gen.V1 reader stand-in (NFC.cs) and the Gen.V2 programmer stand-in.
using CheckSum;

namespace NFC_FUNC
{
    public static class DriverTag
    {
        public const int Blocks = 128;

        public static byte[] Factory()
        {
            byte[] tag = new byte[Blocks * 4];
            for (int i = 0; i < tag.Length; i++)
            {
                tag[i] = 0xFF;
            }

            // Blocks 0-7: model name, zero padded.
            byte[] model = new byte[31];
            System.Text.Encoding.ASCII.GetBytes("LED-DRV 100W NFC").CopyTo(model, 0);
            Area(tag, 0, model);

            // Blocks 16-23: current range 100-1400 mA, dim-off high 0.70 and low 0.50.
            Area(tag, 16, Words(100, 1400, 0xFFFF, 0xFFFF, 70, 50));

            // Blocks 32-39: 700 mA, timer mode F, levels on the 0-1024 scale (100, 80, 60, 50, 70,
            // 100 %) with the times between them, slew 10; no midnight byte outside mode 15.
            byte[] setting = Words(700, 0x0BFF, 1024, 60, 819, 120, 614, 240, 512, 180, 716, 120, 1024, 10);
            Area(tag, 32, setting);

            // Blocks 40-47: thermal protection on at 900/850 (tenths), hysteresis 50; the resistance
            // words are what the program derives from them.
            byte[] otp = Words(8500, 8500, 8500, 9000, 829, 829, 829, 837, 0x3232, 0xE0FF);
            Area(tag, 40, otp);

            // Blocks 48-63: constant lumen curve on, levels 70 to 100 % in half steps on the 0-1024
            // scale, times in ms (the first raw, the last as the profile file keeps it).
            byte[] clo1 = Words(716, 0, 742, 5000, 768, 10000, 793, 15000, 819, 20000, 844, 25000, 870, 30000, 0xFFFF);
            clo1[30] = 0xE0;
            Area(tag, 48, clo1);
            Area(tag, 56, Words(896, 35000, 921, 40000, 947, 45000, 972, 50000, 998, 50000, 1024, 50000, 1024, 65));

            // Block 96: firmware 1.4. Blocks 97-99: 300 hours run, power-on time 5 hours (10 halves).
            byte[] records = { 0x01, 0x04, 0xFF, 0xFF, 0x01, 0x2C, 0x05, 0x32, 0xFF, 0xFF, 0x0A, 0x0A, 0xFF, 0xFF, 0x0A, 0x08 };
            records.CopyTo(tag, 96 * 4);
            return tag;
        }

        static byte[] Words(params int[] words)
        {
            byte[] data = new byte[31];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0xFF;
            }
            for (int i = 0; i < words.Length; i++)
            {
                data[i * 2] = (byte)(words[i] >> 8);
                data[i * 2 + 1] = (byte)words[i];
            }
            return data;
        }

        // A 32-byte area: bytes 0-30 of data, byte 31 their CRC.
        static void Area(byte[] tag, int block, byte[] data)
        {
            byte[] area = new byte[32];
            System.Array.Copy(data, area, 31);
            area[31] = new CRC().GetChecksum(area, 0, 31);
            area.CopyTo(tag, block * 4);
        }
    }
}
