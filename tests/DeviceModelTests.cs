using Dm48.Bean;
using Dm48.ViewModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts of one mixer's model that load without WPF. Device, Level_Class, GainViewModel
    /// and System_ViewModel build Channel_Page_ViewModel strips or use WPF types, so they have no
    /// test here.
    /// </summary>
    public class DeviceModelTests
    {
        [Fact]
        public void GEQ_Starts_Flat_With_31_Bands()
        {
            var G = new GEQ_Gain_Page_ViewModel();
            Assert.Equal(31, G.Gain_Num.Count);
            Assert.All(G.Gain_Num, g => Assert.Equal(GEQ_Gain_Page_ViewModel.Flat_Gain, g));
            Assert.False(G.GEQ_ON);
        }

        [Fact]
        public void GEQ_Set_Current_Select_Stays_On_A_Band()
        {
            var G = new GEQ_Gain_Page_ViewModel();
            G.Set_Current_Select(12);
            Assert.Equal(12, G.Current_Select);
            G.Set_Current_Select(40);
            Assert.Equal(30, G.Current_Select);
            G.Set_Current_Select(-3);
            Assert.Equal(0, G.Current_Select);
        }

        [Fact]
        public void GEQ_Gain_Num_Replacement_Is_Announced()
        {
            var G = new GEQ_Gain_Page_ViewModel();
            string Changed = null;
            G.PropertyChanged += (s, e) => Changed = e.PropertyName;
            G.Gain_Num = new System.Collections.ObjectModel.ObservableCollection<int>(G.Gain_Num);
            Assert.Equal("Gain_Num", Changed);
        }

        [Fact]
        public void Language_Numbers_Match_Setting_Ini()
        {
            // Setting.ini "Lang": 0 English, 1 Chinese.
            Assert.Equal(0, (int)Info_Text.Language.Language_English);
            Assert.Equal(1, (int)Info_Text.Language.Language_Chinese);
        }
    }
}
