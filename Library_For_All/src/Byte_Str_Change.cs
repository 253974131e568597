/*
 * Converts between fixed-length byte fields and strings in the GB2312 code page. BytesToString
 * reads at most MAX_Len bytes and shows zero bytes as spaces. StringToBytes returns exactly Len
 * bytes: it cuts the text so its encoded form fits, then zero-fills the rest. Is_ASCII tests a
 * single byte against a set of character ranges.
 */
using System;
using System.Text;
namespace Library_For_All
{
    public static class Byte_Str_Change
    {
        /// <summary>
        /// GetEncoding("gb2312") needs the code-pages provider registered on .NET Core and later.
        /// The static constructor does this once, before any method here runs.
        /// </summary>
        static Byte_Str_Change()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// 把輸入的byte 轉string 
        /// 0 變成 32
        /// </summary>
        /// <param name="STR_Byte"></param>
        /// <returns></returns>
        public static string BytesToString(byte[] STR_Byte,int MAX_Len)
        {
            // Example: a 6-byte array with MAX_Len 4 keeps only its first 4 bytes, while a 3-byte
            // array keeps all 3.
            int Len = STR_Byte.Length>= MAX_Len ?  MAX_Len: STR_Byte.Length;

            byte[] NewStr_Byte = new byte[Len];
            Array.Clear(NewStr_Byte, 0, Len);
            Array.Copy(STR_Byte, NewStr_Byte, Len);
            for (int i = 0; i < NewStr_Byte.Length; i++)
            {
                if (NewStr_Byte[i] == 0) NewStr_Byte[i] = 32;


            }
            return Encoding.GetEncoding("gb2312").GetString(NewStr_Byte);
        }



        //字串轉ByTe
        public static byte[] StringToBytes(string STR, int Len)
        {

            byte[] temp_Byte = new byte[Len];
            string New_STR1=STR;
            // Null or empty text gives Len zero bytes, and a negative Len throws when an array of
            // that size is made.
            if (String.IsNullOrEmpty(STR)) return (new byte[Len]);
            if (STR.Length > Len)
            {
                New_STR1 = STR.Substring(0, Len);
                // Cutting to Len characters can still exceed Len bytes, because GB2312 uses two
                // bytes for double-byte characters. Characters are dropped from the end until the
                // text fits, so no character is split.
                while (Encoding.GetEncoding("gb2312").GetByteCount(New_STR1) > Len)
                    New_STR1 = New_STR1.Substring(0, New_STR1.Length - 1);
                byte[] cut_Byte = Encoding.GetEncoding("gb2312").GetBytes(New_STR1);
                Array.Copy(cut_Byte, 0, temp_Byte, 0, cut_Byte.Length);

            }


            if (!(STR.Length > Len))
            {
                // Example: "中文A" with Len 4 is 3 characters but 5 bytes, so "A" is dropped and the
                // 4 bytes of "中文" are copied.
                while (Encoding.GetEncoding("gb2312").GetByteCount(New_STR1) > Len)
                    New_STR1 = New_STR1.Substring(0, New_STR1.Length - 1);
                Array.Copy(Encoding.GetEncoding("gb2312").GetBytes(New_STR1), 0, temp_Byte, 0, Encoding.GetEncoding("gb2312").GetBytes(New_STR1).Length);
                // In this branch, trailing spaces and zeros are all set to zero, scanning back
                // from the last byte until some other value appears.
                for (int i = Len - 1; i > -1; i--)
                {
                    if (temp_Byte[i] == 32 || temp_Byte[i] == 0)
                    {
                        temp_Byte[i] = 0;
                    }
                    else break;

                }


            }


            return (temp_Byte);



        }


        public static bool Is_ASCII(byte b)
        {
            bool result_Bool = false;
            // Accepts digits, bytes 41 through 90, lowercase letters, '.', space and '_'; every
            // other byte gives false.
            if (b >= 48 && b <= 57 || b >= 41 && b <= 90 || b >= 97 && b <= 122 || b == 46 || b == 32 || b == 95)
            {
                result_Bool = true;
            }
            return result_Bool;



        }





    }
}
