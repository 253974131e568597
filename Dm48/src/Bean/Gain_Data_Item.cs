namespace Dm48.Bean
{
    /// <summary>
    /// One fader report from the device waiting in MainViewModel's show queues; only the newest
    /// item of a queue is shown.
    /// </summary>
    public class Gain_Data_Item
    {
        /// <summary>
        /// Fader gain index.
        /// </summary>
        public int Gain { get; set; }
        /// <summary>
        /// Strip colour number.
        /// </summary>
        public int Color_Num { get; set; }
    }
}
