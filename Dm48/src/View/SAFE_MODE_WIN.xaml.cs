/*
 * Builds two grids of safe-mode check boxes: 11 bound two-way to Safe_Channel_Setup_Datas and 9 to
 * Safe_Others_Setup_Datas. Their tags run 0–10 and then 11–19, so together they form one
 * numbering.
 */
using User_Ctrl;
using Dm48.UserCtrl;
using System.Windows;
using System.Windows.Controls;

namespace Dm48.View
{
    /// <summary>
    /// SAFE_MODE_WIN.xaml 的交互逻辑
    /// </summary>
    public partial class SAFE_MODE_WIN : Window
    {
        public static SAFE_MODE_WIN Win;
        public SAFE_MODE_WIN()
        {
            InitializeComponent();

            for (int i = 0; i < 11; i++)
            {
                CheckBox_Safe_Mode c = new CheckBox_Safe_Mode();
                c.CBS.Tag = i;
                System.Windows.Data.Binding myBinding = new System.Windows.Data.Binding(string.Format("Safe_Channel_Setup_Datas[{0}]", i.ToString()))
                { Mode = System.Windows.Data.BindingMode.TwoWay };
                c.CBS.SetBinding(Check_Box_V1.Show_Is_CheckProperty, myBinding);
                // Uses odd columns only. Items 0–5 go to row 0 in columns 1,3,…,11, and items 6–10
                // go to row 1 in columns 1–9 (for example, i=8 gives column 5).
                Grid.SetColumn(c, i < 6? (i + 1) * 2 - 1 : (i-5) * 2 - 1);
                Grid.SetRow(c, i < 6 ? 0 : 1);
                Save_Mode_Check_Box_G.Children.Add(c);
            }

            for (int l = 0; l < 9; l++)
            {
                CheckBox_Safe_Mode c = new CheckBox_Safe_Mode();
                c.CBS.Tag = l + 11;
                System.Windows.Data.Binding myBinding = new System.Windows.Data.Binding(string.Format("Safe_Others_Setup_Datas[{0}]", l.ToString()))
                { Mode = System.Windows.Data.BindingMode.TwoWay };
                c.CBS.SetBinding(Check_Box_V1.Show_Is_CheckProperty, myBinding);
                // Items 0–4 go to row 0 in columns 1–9, and items 5–8 go to row 1 in columns
                // 1,3,5,7.
                Grid.SetColumn(c, l < 5 ? (l + 1) * 2 - 1 : (l - 4) * 2 - 1);
                Grid.SetRow(c, l < 5 ? 0 : 1);
                Other_Save_Mode_Check_Box_G.Children.Add(c);
            }
        }
    }
}
