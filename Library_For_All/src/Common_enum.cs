namespace Library_For_All
{
    /// <summary>
    /// 通用枚举
    /// </summary>
    public class Common_enum
    {
        /// <summary>
        /// 设备状态
        /// </summary>
        public enum Device_State : int
        {
            /// <summary>
            /// 虚拟
            /// </summary>
            Virtual = 0,
            /// <summary>
            /// 实际
            /// </summary>
            Real = 1,
            /// <summary>
            /// 读取失败
            /// </summary>
            Read_Error = 2,
            /// <summary>
            /// 云端
            /// </summary>
            Cloud = 3
        }

    }
}
