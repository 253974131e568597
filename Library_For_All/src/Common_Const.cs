using System;

namespace Library_For_All
{
    /// <summary>
    /// 共用的常量
    /// </summary>
    public class Common_Const
    {
        /// <summary>
        /// CSP408音箱的Appid
        /// </summary>
        public const Int32 CSP408_Appid = 119;
        
        /// <summary>
        /// CSP808音箱的Appid
        /// </summary>
        public const Int32 CSP808_Appid = 126;


        /// <summary>
        /// DM48_20_Appid
        /// </summary>
        public const Int32 DM48_20_Appid = 50;
        
        /// <summary>
        /// DM24_12_Appid
        /// </summary>
        public const Int32 DM24_12_Appid = 93;

        /// <summary>
        /// DM20_12_Appid
        /// </summary>
        public const Int32 DM20_12_Appid = 94;

        /// <summary>
        /// DMC16_6_Appid
        /// </summary>
        public const Int32 DMC16_6_Appid = 114;

        /// <summary>
        /// DMC24_12_Appid
        /// </summary>
        public const Int32 DMC24_12_Appid = 127;
        
        /// <summary>
        /// CSPRO_Appid
        /// </summary>
        public const Int32 CSPRO_Appid = 22;  

        /// <summary>
        /// E10004_Appid
        /// </summary>
        public const Int32 E10004_Appid = 90;
        
        /// <summary>
        /// DIO16_Appid
        /// </summary>
        public const Int32 DIO16_Appid = 124;
        
        /// <summary>
        /// 门禁D5002设备AppId
        /// </summary>
        public const int GAD5002_Appid = 128;

        /// <summary>
        /// DM系列单通道输入的AppId
        /// </summary>
        public const Int32 Single_Input_Channel = -1;

        /// <summary>
        /// DM系列单通道输出的AppId
        /// </summary>
        public const Int32 Single_Output_Channel = -2;

        /// <summary>
        /// 第三方AES67编码器的AppId
        /// </summary>
        public const Int32 Third_Party_AES67 = -3;
        
    }
}
