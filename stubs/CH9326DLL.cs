// Stand-in for the CH9326 USB-HID library (CH9326DLL) with a cable programmer and one LED driver
// behind it. The device opens at once. CH9326WriteData takes a request frame and queues the answer
// that CH9326ReadThreadData hands back. Frame: 0x55, length - 2, function (0x05 read, 0x02 write;
// answers 0x06 accepted, 0x15 refused), 0xFF x3, command, data from byte 7, CRC over bytes 1 on.
using System;
using System.Collections.Generic;
using CheckSum;

public static class CH9326DLL
{
    /// <summary>
    /// The LED driver on the cable. Its values are kept per command (and per index for the timer
    /// table 0xEE and the constant lumen table 0xF6), little-endian words, as its answers carry
    /// them; a write stores its data over the front of that value.
    /// </summary>
    public class LedDriver
    {
        public bool NtcSupported = true;

        static readonly byte[] Writable = { 0xED, 0xEA, 0xE5, 0xF4, 0xEE, 0xF6 };

        public readonly Dictionary<int, byte[]> Values = new Dictionary<int, byte[]>
        {
            { 0x03, new byte[] { 1, 2, 3 } },           // programmer version
            { 0xE3, new byte[] { 2, 5 } },              // firmware
            { 0xE9, Model("LED-DRV 100W CBL") },
            { 0xEC, Words(100, 1400) },                 // current range, mA
            { 0xED, Words(700) },                       // current, mA
            { 0xEA, new byte[] { 11 } },                // timer dimming, sub-mode F
            { 0xE5, Words(50, 70) },                    // dim-off near and far, hundredths
            { 0xF4, Bytes(Words(9000, 8500), 50) },     // OTP high and low (tenths), ntc
            { 0xEE00, Words(10) },                      // slew
            { 0xEE01, Bytes(Words(60), 100) },          // time, level %
            { 0xEE02, Bytes(Words(120), 80) },
            { 0xEE03, Bytes(Words(240), 60) },
            { 0xEE04, Bytes(Words(180), 50) },
            { 0xEE05, Bytes(Words(120), 70) },
            { 0xEE06, Bytes(Words(0), 100) },
            { 0xEEF0, new byte[] { 0, 10 } },           // midnight index, power-on half hours
            { 0xF600, Bytes(new byte[] { 0xE0 }, 44, 1) }, // constant lumen on, 300 hours
        };

        public LedDriver()
        {
            // Constant lumen curve: time (the first raw, then ms), level x 2 (70 % rising by 2.5 %).
            for (int i = 1; i <= 14; i++)
            {
                ushort time = (ushort)(i == 1 ? 0 : i == 14 ? 65000 : Math.Min(50000, (i - 1) * 5000));
                Values[0xF600 + i] = Bytes(Words(time), (byte)Math.Min(200, 135 + i * 5));
            }
        }

        public byte[] Answer(byte[] request, uint length)
        {
            byte cmd = request[6];
            bool indexed = (cmd == 0xEE || cmd == 0xF6);
            int key = indexed ? (cmd << 8) + request[7] : cmd;
            byte[] value;
            bool ok = length >= 8 && request[0] == 0x55 && request[1] == length - 2
                && crc.GetChecksum(request, 1, length) == 0
                && Values.TryGetValue(key, out value) && (cmd != 0xF4 || NtcSupported);
            List<byte> answer = new List<byte> { 0x55, 0, 0x15, 0xFF, 0xFF, 0xFF, cmd };
            if (ok && request[2] == 0x05)
            {
                answer[2] = 0x06;
                if (indexed) answer.Add(request[7]);
                answer.AddRange(Values[key]);
            }
            else if (ok && request[2] == 0x02 && Array.IndexOf(Writable, cmd) >= 0)
            {
                int from = indexed ? 8 : 7;
                Array.Copy(request, from, Values[key], 0, Math.Min(Values[key].Length, (int)length - 1 - from));
                answer[2] = 0x06;
            }
            answer.Add(0);
            answer[1] = (byte)(answer.Count - 2);
            byte[] frame = answer.ToArray();
            frame[frame.Length - 1] = crc.GetChecksum(frame, 1, (uint)frame.Length - 1);
            return frame;
        }

        static byte[] Model(string name)
        {
            byte[] b = new byte[20];
            for (int i = 0; i < b.Length; i++) b[i] = (i < name.Length) ? (byte)name[i] : (byte)0xFF;
            return b;
        }

        static byte[] Words(params ushort[] words)
        {
            byte[] b = new byte[words.Length * 2];
            for (int i = 0; i < words.Length; i++)
            {
                b[i * 2] = (byte)words[i];
                b[i * 2 + 1] = (byte)(words[i] >> 8);
            }
            return b;
        }

        static byte[] Bytes(byte[] head, params byte[] tail)
        {
            byte[] b = new byte[head.Length + tail.Length];
            head.CopyTo(b, 0);
            tail.CopyTo(b, head.Length);
            return b;
        }
    }

    /// <summary>The driver now on the cable; plugging in another one replaces it.</summary>
    public static LedDriver Driver = new LedDriver();

    /// <summary>How many of the next answers reach the program with one byte changed on the line.</summary>
    public static int DamagedAnswers;

    static readonly CRC crc = new CRC();
    static readonly Queue<byte[]> answers = new Queue<byte[]>();
    static readonly nint device = 1;

    public static bool CH9326GetHidGuid(ref Guid guid)
    {
        guid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");
        return true;
    }

    public static nint CH9326OpenDevice(ushort vid, ushort pid)
    {
        return device;
    }

    public static bool CH9326GetBufferLen(nint hDevice, ref ushort inputReportLen, ref ushort outputReportLen)
    {
        inputReportLen = 32;
        outputReportLen = 32;
        return hDevice == device;
    }

    public static bool CH9326SetTimeOut(nint hDevice, uint readTimeout, uint writeTimeout)
    {
        return hDevice == device;
    }

    public static bool CH9326InitThreadData(nint hDevice)
    {
        lock (answers) answers.Clear();
        return hDevice == device;
    }

    public static bool CH9326StopThread(nint hDevice)
    {
        return hDevice == device;
    }

    public static bool CH9326CloseDevice(nint hDevice)
    {
        return hDevice == device;
    }

    public static int CH9326GetAttributes(nint hDevice, ref ushort vid, ref ushort pid, ref ushort version)
    {
        vid = 0x1A86;
        pid = 0xE010;
        version = 0x0100;
        return hDevice == device ? 1 : 0;
    }

    public static bool CH9326WriteData(nint hDevice, byte[] buffer, uint length, nint hEvent)
    {
        if (hDevice != device) return false;
        byte[] answer = Driver.Answer(buffer, length);
        lock (answers)
        {
            if (DamagedAnswers > 0)
            {
                DamagedAnswers--;
                answer[answer.Length - 2] ^= 0x5A;
            }
            answers.Enqueue(answer);
        }
        return true;
    }

    public static bool CH9326ReadThreadData(nint hDevice, byte[] buffer, ref uint length)
    {
        byte[] answer = null;
        lock (answers)
        {
            if (answers.Count > 0) answer = answers.Dequeue();
        }
        if (hDevice != device || answer == null)
        {
            length = 0;
            return false;
        }
        Array.Copy(answer, buffer, Math.Min(answer.Length, buffer.Length));
        length = (uint)answer.Length;
        return true;
    }
}
