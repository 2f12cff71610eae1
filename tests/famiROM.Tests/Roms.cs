using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

// The forms share one Windows Forms runtime, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace famiROM.Tests
{
    /// <summary>
    /// Writes ROM files into a fresh temporary folder and reaches a form's private members.
    /// </summary>
    static class Roms
    {
        public static readonly byte[] Prg16 = Data(16384, 1);
        public static readonly byte[] Prg32 = Data(32768, 2);
        public static readonly byte[] Chr8 = Data(8192, 3);

        public static byte[] Data(int length, int seed)
        {
            var data = new byte[length];
            new Random(seed).NextBytes(data);
            return data;
        }

        /// <summary>
        /// An iNES header with the given page counts; flags fill bytes 6 onwards.
        /// </summary>
        public static byte[] Header(int prgPages, int chrPages, params byte[] flags)
        {
            var header = new byte[16];
            Encoding.ASCII.GetBytes("NES\x1a").CopyTo(header, 0);
            header[4] = (byte)prgPages;
            header[5] = (byte)chrPages;
            flags.CopyTo(header, 6);
            return header;
        }

        public static byte[] Chunk(string id, byte[] data)
        {
            return Encoding.ASCII.GetBytes(id).Concat(BitConverter.GetBytes(data.Length)).Concat(data).ToArray();
        }

        /// <summary>
        /// A UNIF revision 7 header followed by the chunks.
        /// </summary>
        public static byte[] Unif(params byte[][] chunks)
        {
            return Encoding.ASCII.GetBytes("UNIF").Concat(BitConverter.GetBytes(7)).Concat(new byte[24])
                .Concat(chunks.SelectMany(c => c)).ToArray();
        }

        public static string Write(string name, params byte[][] parts)
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            File.WriteAllBytes(path, parts.SelectMany(p => p).ToArray());
            return path;
        }

        /// <summary>
        /// The files beside the ROM, by name, with their contents.
        /// </summary>
        public static Dictionary<string, byte[]> Written(string romPath)
        {
            return Directory.GetFiles(Path.GetDirectoryName(romPath)).Where(f => f != romPath)
                .ToDictionary(f => Path.GetFileName(f), File.ReadAllBytes);
        }

        public static byte[] Repeat(byte[] data, int times)
        {
            return Enumerable.Repeat(data, times).SelectMany(d => d).ToArray();
        }

        /// <summary>
        /// CRC-32 worked bit by bit, apart from the program's table-driven Crc32.
        /// </summary>
        public static string Crc(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) == 1 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (~crc).ToString("X8");
        }

        /// <summary>
        /// The internal header's PRG sum over the last bytes of PRG, its two stored checksum bytes
        /// left out, as four hex digits.
        /// </summary>
        public static string PrgSum(byte[] prg, int length)
        {
            var part = prg.Skip(prg.Length - length).ToArray();
            return ((part.Sum(b => b) - part[length - 16] - part[length - 15]) % 65536).ToString("X4");
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// Calls a private method. A message box would wait for a click for ever, so a call that
        /// has not returned in 30 seconds ends the test run.
        /// </summary>
        public static object Call(object target, string method, params object[] args)
        {
            var done = new ManualResetEventSlim();
            new Thread(() => { if (!done.Wait(30000)) Environment.FailFast(method + " did not return"); }) { IsBackground = true }.Start();
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var result = target.GetType().GetMethod(method, flags).Invoke(target, args);
            done.Set();
            return result;
        }

        public static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }
    }
}
