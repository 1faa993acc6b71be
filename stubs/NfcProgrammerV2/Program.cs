// Stand-in for the NFC programmer Gen.V2 on a serial line, with one LED driver's tag (DriverTag's
// factory image) in its field. run.sh starts it under socat, its standard input and output joined
// to the pseudo-terminal linked as /dev/ttyUSB0. Frames: 0x3A, two command bytes, payload length,
// payload, byte sum of all bytes after 0x3A. A block write (32 03) is carried out and not
// answered: no caller reads a write's answer, the program sends the next area's read in the same
// step and takes the next answer as that read's. Every other request is answered with its command
// bytes (payload 00 when there is no data); a bad sum or an unknown command gets the payload 0xFE.
// Argument: the file in which the programmer keeps its stored offline profile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CheckSum;
using NFC_FUNC;

static class Program
{
    static readonly byte[] tag = DriverTag.Factory();
    static readonly SortedDictionary<int, byte[]> profile = new SortedDictionary<int, byte[]>();
    static byte[] profile_name = new byte[32];
    static string profile_file;

    static void Main(string[] args)
    {
        profile_file = args[0];
        Stream input = Console.OpenStandardInput();
        Stream output = Console.OpenStandardOutput();
        List<byte> rx = new List<byte>();
        byte[] buf = new byte[512];
        int n;
        while ((n = input.Read(buf, 0, buf.Length)) > 0)
        {
            for (int i = 0; i < n; i++) rx.Add(buf[i]);
            int start;
            while ((start = rx.IndexOf(0x3A)) >= 0)
            {
                rx.RemoveRange(0, start);
                if (rx.Count < 5 || rx.Count < rx[3] + 5) break;
                byte[] frame = rx.GetRange(0, rx[3] + 5).ToArray();
                rx.RemoveRange(0, frame.Length);
                byte[] answer = Answer(frame);
                if (answer == null) continue;
                output.Write(answer, 0, answer.Length);
                output.Flush();
            }
            if (start < 0) rx.Clear();
        }
    }

    // The answer frame, null for a block write that was carried out.
    static byte[] Answer(byte[] request)
    {
        byte[] payload = new byte[request[3]];
        Array.Copy(request, 4, payload, 0, payload.Length);
        byte[] data = null;
        if (Sum(request, request.Length - 1) == request[request.Length - 1])
            data = Command((request[1] << 8) + request[2], payload);
        if (data == null) data = new byte[] { 0xFE };
        else if (request[1] == 0x32 && request[2] == 0x03) return null;
        if (data.Length == 0) data = new byte[] { 0x00 };

        byte[] answer = new byte[data.Length + 5];
        answer[0] = 0x3A;
        answer[1] = request[1];
        answer[2] = request[2];
        answer[3] = (byte)data.Length;
        data.CopyTo(answer, 4);
        answer[answer.Length - 1] = Sum(answer, answer.Length - 1);
        return answer;
    }

    // The answer's data, empty for none, null when the request is refused.
    static byte[] Command(int command, byte[] p)
    {
        switch (command)
        {
            case 0x3100:    // information: firmware major, minor
                return new byte[] { 2, 1 };
            case 0x3101:    // reset
                return new byte[0];
            case 0x3202:    // read [block, count]
                if (p.Length == 2 && InTag(p[0], p[1])) return Part(tag, p[0] * 4, p[1] * 4);
                break;
            case 0x3203:    // write [block, count, data]
                if (p.Length >= 2 && p.Length == 2 + p[1] * 4 && InTag(p[0], p[1]))
                {
                    Array.Copy(p, 2, tag, p[0] * 4, p[1] * 4);
                    return new byte[0];
                }
                break;
            case 0x3300:    // clear the stored profile
                profile.Clear();
                profile_name = new byte[32];
                return new byte[0];
            case 0x3302:    // store one profile block [block, 4 bytes]
                if (p.Length == 5 && InTag(p[0], 1))
                {
                    profile[p[0]] = Part(p, 1, 4);
                    return new byte[0];
                }
                break;
            case 0x3303:    // the profile's name, 32 bytes
                if (p.Length == 32)
                {
                    profile_name = p;
                    return new byte[0];
                }
                break;
            case 0x3304:    // save the profile and program it into the tag
                SaveProfile();
                ProgramTag();
                return new byte[0];
        }
        return null;
    }

    static void SaveProfile()
    {
        List<string> lines = new List<string> { Encoding.Default.GetString(profile_name).TrimEnd('\0') };
        foreach (KeyValuePair<int, byte[]> block in profile)
            lines.Add(block.Key + " " + BitConverter.ToString(block.Value).Replace("-", ""));
        File.WriteAllLines(profile_file, lines.ToArray());
    }

    // The stored blocks go over the tag's own; each 32-byte area below block 64 that they touch
    // gets its check byte made anew, so a profile that sets single blocks leaves a valid tag.
    static void ProgramTag()
    {
        SortedSet<int> areas = new SortedSet<int>();
        foreach (KeyValuePair<int, byte[]> block in profile)
        {
            block.Value.CopyTo(tag, block.Key * 4);
            if (block.Key < 64) areas.Add(block.Key & ~7);
        }
        foreach (int area in areas)
        {
            byte[] data = Part(tag, area * 4, 32);
            tag[area * 4 + 31] = new CRC().GetChecksum(data, 0, 31);
        }
    }

    static bool InTag(int block, int count)
    {
        return count > 0 && block + count <= DriverTag.Blocks;
    }

    static byte[] Part(byte[] from, int index, int count)
    {
        byte[] part = new byte[count];
        Array.Copy(from, index, part, 0, count);
        return part;
    }

    static byte Sum(byte[] frame, int end)
    {
        byte sum = 0;
        for (int i = 1; i < end; i++) sum += frame[i];
        return sum;
    }
}
