// Stands in for the host's library of Velbevan.Tools: only what XGZL uses.
using System;

namespace Velbevan.Tools
{
    public class Logger
    {
        public static readonly Logger Instence = new Logger();

        public void Debug(string format, params object[] args)
        {
            Console.Error.WriteLine(format, args);
        }
    }

    public static class StrTool
    {
        // CRC-16/MODBUS of length bytes from offset, as { low byte, high byte }; mode is not used.
        public static byte[] CRC_16(byte[] data, int offset, int length, int mode)
        {
            int crc = 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return new byte[] { (byte)crc, (byte)(crc >> 8) };
        }
    }
}
