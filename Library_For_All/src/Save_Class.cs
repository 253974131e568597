/*
 * Serializable containers for saved settings: byte arrays for a CSP configuration, and per-appid
 * byte lists for DM device settings.
 */
using System;
using System.Collections.Generic;

namespace Library_For_All
{
    [Serializable]
    public class CSP_Save_Class
    {
        public byte[] All_Set_BS { get; set; }
        public byte[][] All_Fir_Set_BS { get; set; }


        public CSP_Save_Class()
        {
            // Creates eight slots whose inner arrays stay null until assigned.
            All_Fir_Set_BS = new byte[8][];
        }
    }

    [Serializable]
    public class DM_Save_Class
    {
        public int Appid = 0;
        public List<List<byte>> Dev_Setting = new List<List<byte>>();
    }
}
