namespace Dm48.Bean
{
    /// <summary>
    /// Text settings of the program.
    /// </summary>
    public class Info_Text
    {
        /// <summary>
        /// Interface language; the number is what System_ViewModel.Language_Num and the
        /// Setting.ini "Lang" key hold.
        /// </summary>
        public enum Language
        {
            Language_English = 0,
            Language_Chinese = 1,
        }
    }
}
