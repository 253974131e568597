/*
 * Builds the scan request frame and parses scan replies into Device_Base_Class objects. The
 * request has a fixed byte layout with the command code at offset 5 and a two-byte big-endian
 * checksum at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Library_For_All
{
    public class General_Command
    {
        public static byte[] Scan_Device_BS()
        {
            List<byte> BS = new List<byte>();
            BS.Add(0x00);
            BS.Add(0x01);
            BS.Add(0x00);
            BS.Add(0x14);
            BS.Add(0x00);
            BS.Add(Send_Scan_CMD);
            BS.Add(0x20);
            BS.Add(0x11);
            BS.Add(0x1E);
            BS.Add(0x11);
            BS.Add(0x23);
            BS.Add(0x1F);
            BS.Add(0x1E);
            BS.Add(0x19);
            BS.Add(0x13);
            BS.Add(0x00);
            BS.Add(0xFF);
            BS.Add(0xFF);
            BS.Add(0x00);
            BS.Add(0x00);


            // The checksum sums every byte while the last two are still zero, then stores the sum
            // high byte first; a sum of 928 gives 0x03 and 0xA0.
            int Check_Num = 0;
            for (int i = 0; i < BS.Count; i++)
            {
                Check_Num += BS[i];
            }
            BS[BS.Count-2] = (byte)(Check_Num / 256);
            BS[BS.Count-1] = (byte)(Check_Num % 256);

            return BS.ToArray();
        }
        public const int Rec_Scan_CMD = 0xA2;
        public const int Send_Scan_CMD = 0xA1;
        public const int ID_Set_CMD = 0xA3;

        public static Device_Base_Class RecHandler(byte[] Rec_D)
        {
            Device_Base_Class DBC = new Device_Base_Class();

            // Parsing starts at offset 6: appid in bytes 6–7 and devid in bytes 8–9 (both
            // big-endian, e.g. 0x12 0x34 gives 4660), one state byte at 10, and a 16-byte name at
            // 11–26.
            int index = 6;

            int appid = Rec_D[index++] * 256 + Rec_D[index++];
            int devid = Rec_D[index++] * 256 + Rec_D[index++];
            int state = Rec_D[index++];

            byte[] name_temp = new byte[16];
            Array.Copy(Rec_D, index, name_temp, 0, 16);
            string name = Byte_Str_Change.BytesToString(name_temp, 16).Trim();
            index += 16;

            byte[] MAC_BS = new byte[6];
            // The MAC is read from the fixed offset 0x30 (bytes 48–53), not from the running
            // index, so the reply must be at least 54 bytes long or Array.Copy throws.
            Array.Copy(Rec_D, 0x30, MAC_BS, 0, 6);

            DBC.Appid = appid;
            DBC.Devid = devid;
            DBC.Name = name;
            DBC.MAC_BS = MAC_BS;

            return DBC;
        }
    }
}
