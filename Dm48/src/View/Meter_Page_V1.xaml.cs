/*
 * Builds, in code, one level meter for each of 48 input and 32 output channels, alternating two
 * meter control types by even and odd position, and places them in IMeter_Grid and OMeter_Grid.
 * Each meter's DataContext is bound to one entry of Meter_DataContents, taken from the page's
 * inherited DataContext. Its meter, GR meter and gate properties bind to that entry, and its
 * Visibility is derived from that same DataContext through Data_Visibility_Converter. Every
 * control is also appended to Ctrl_Group in creation order, and Language_Change relies on that
 * order and on the even/odd type pattern to relabel the channels when a "Language_Change" message
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using static Library_For_All.Communication_Class;
using System.Windows.Data;
using Dm48.ViewModel;

namespace Dm48.View
{
    /// <summary>
    /// Meter_Page_V1.xaml의 상호 작용 논리
    /// </summary>
    public partial class Meter_Page_V1 : System.Windows.Controls.Page
    {

        /// <summary>
        /// Reads the view model through the static MainViewModel.VM on each access rather than
        /// keeping its own reference.
        /// </summary>
        MainViewModel MVM { get { return MainViewModel.VM; } }


        /// <summary>
        /// Output meters of type Meter_Ctrl2_V1 in the FX slots; since these sit at odd output
        /// indices 17 and 19, this ends up holding FX2 and FX4.
        /// </summary>
        List <UserCtrl.Meter_Ctrl2_V1> FX_Visibility = new List<UserCtrl.Meter_Ctrl2_V1>();
        /// <summary>
        /// Output meters of type Meter_Ctrl_V1 in the FX slots, at even output indices 16 and 18,
        /// so FX1 and FX3.
        /// </summary>
        List<UserCtrl.Meter_Ctrl_V1> FX_Visibility1 = new List<UserCtrl.Meter_Ctrl_V1>();
        /// <summary>
        /// Every meter in creation order: 0–47 are inputs IN01–IN48 and 48–79 are outputs (output
        /// index + 48). Both loops pick the type by Num parity, and 24 is even, so even positions
        /// are always Meter_Ctrl_V1 and odd ones Meter_Ctrl2_V1, which keeps the casts in
        /// Language_Change valid.
        /// </summary>
        List<object> Ctrl_Group = new List<object>();
        public Meter_Page_V1()
        {
            InitializeComponent();
            // Registered before any meter exists; Language_Change walks Ctrl_Group, so it relabels
            // only what has been added by the time it runs.
            Messenger.Messenger_Comm.Register("Language_Change", Language_Change);


            // Two passes of 24 inputs: Out_IN 0 gives channels 1–24 and Out_IN 1 gives 25–48.
            for (int Out_IN = 0; Out_IN < 2; Out_IN++)
            {
                for (int Num = 0; Num < 24; Num++)
                {
                    // Odd Num gets the Meter_Ctrl2_V1 variant and even Num the Meter_Ctrl_V1
                    // variant; apart from the control type, both branches set up the same
                    // bindings.
                    if ((Num % 2) > 0)
                    {
                        UserCtrl.Meter_Ctrl2_V1 C = new UserCtrl.Meter_Ctrl2_V1();
                        C.HorizontalAlignment = HorizontalAlignment.Left;

                        // The label is 1-based and padded to two digits, e.g. Out_IN 1, Num 3
                        // gives IN28.
                        C.Channnel_Name2.Text = "IN" + (Out_IN * 24 + Num + 1).ToString("#00");

                        // These paths have no Source, so they resolve against C's own DataContext,
                        // which the binding below sets to one Meter_DataContents entry.
                        Binding Bind_C = new Binding("Channel_Meter"); Bind_C.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl2_V1.Channel_Meter_Value2_Property, Bind_C);

                        Binding Bind_GR = new Binding("Channel_GRMeter"); Bind_GR.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl2_V1.GR_Meter_Value2_Property, Bind_GR);

                        Binding Bind_Gate = new Binding("Is_GATE_B_ON"); Bind_Gate.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl2_V1.Is_Gate_ON2_Property, Bind_Gate);

                        // A binding on DataContext itself resolves against the DataContext
                        // inherited from the grid, so this selects entry 0–47 of the page-level
                        // Meter_DataContents; e.g. Out_IN 1, Num 3 uses index 27.
                        Binding Data_Context = new Binding("Meter_DataContents[" + (Out_IN * 24 + Num).ToString() + "]");  // DataContext
                        Data_Context.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, DataContextProperty, Data_Context);

                        // The source is the control itself, so Visibility follows whatever
                        // DataContext the previous binding produced, passed through
                        // Data_Visibility_Converter.
                        Binding V = new Binding();
                        V.Source = C;
                        V.Path = new PropertyPath("DataContext");
                        V.Mode = BindingMode.TwoWay;
                        V.Converter = new Model.Data_Visibility_Converter();

                        BindingOperations.SetBinding(C, VisibilityProperty, V);

                        Grid.SetColumn(C, Num);
                        // Out_IN 0 maps to row 0 and Out_IN 1 to row 2, leaving row 1 free between
                        // the two input banks.
                        Grid.SetRow(C, Out_IN + (Out_IN > 0 ? 1 : 0));

                        IMeter_Grid.Children.Add(C);

                        Ctrl_Group.Add(C);
                    }
                    else
                    {
                        UserCtrl.Meter_Ctrl_V1 C = new UserCtrl.Meter_Ctrl_V1();

                        C.Channnel_Name1.Text = "IN" + (Out_IN * 24 + Num + 1).ToString("#00");

                        Binding Bind_C = new Binding("Channel_Meter"); Bind_C.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl_V1.Channel_Meter_Value1_Property, Bind_C);

                        Binding Bind_GR = new Binding("Channel_GRMeter"); Bind_GR.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl_V1.GR_Meter_Value1_Property, Bind_GR);

                        Binding Bind_Gate = new Binding("Is_GATE_B_ON"); Bind_Gate.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl_V1.Is_Gate_ON1_Property, Bind_Gate);

                        Binding Data_Context = new Binding("Meter_DataContents[" + (Out_IN * 24 + Num).ToString() + "]");  // DataContext
                        Data_Context.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, DataContextProperty, Data_Context);

                        Binding V = new Binding();
                        V.Source = C;
                        V.Path = new PropertyPath("DataContext");
                        V.Mode = BindingMode.TwoWay;
                        V.Converter = new Model.Data_Visibility_Converter();

                        BindingOperations.SetBinding(C, VisibilityProperty, V);

                        Grid.SetColumn(C, Num);
                        Grid.SetRow(C, Out_IN + (Out_IN > 0 ? 1 : 0));

                        IMeter_Grid.Children.Add(C);

                        Ctrl_Group.Add(C);
                    }





                }
            }


            // Outputs use the same index, Out_IN * 24 + Num, but stop after 32 channels: 0–15 BUS,
            // 16–19 FX, 20 TB, 21 OSC, 22–29 MTX, 30 L and 31 R.
            for (int Out_IN = 0; Out_IN < 2; Out_IN++)
            {
                for (int Num = 0; Num < 24; Num++)
                {
                    // Breaks at index 32 (Out_IN 1, Num 8), so the second pass creates only Num
                    // 0–7.
                    if (Out_IN * 24 + Num > 31) break;

                    if ((Num % 2) > 0)
                    {
                        UserCtrl.Meter_Ctrl2_V1 C = new UserCtrl.Meter_Ctrl2_V1();
                        C.HorizontalAlignment = HorizontalAlignment.Left;
                        // The gate indicator is hidden on every output meter, although the gate
                        // property is still bound below.
                        C.Is_Gate_ON_B2.Visibility = Visibility.Hidden;


                        if (Out_IN * 24 + Num < 16) C.Channnel_Name2.Text = "BUS" + (Out_IN * 24 + Num + 1).ToString();


                        // These are the default binding paths; the OSC and R cases replace some of
                        // them, so the overrides must run before the Binding objects are created.
                        string Meter_Value_P = "Channel_Meter", GR_Meter_Value_P = "Channel_GRMeter", GR_Meter_Gate_P = "Is_GATE_B_ON";
                        if (Out_IN * 24 + Num > 15 && Out_IN * 24 + Num < 20)
                        {
                            FX_Visibility.Add(C);  // FX 용 컨트롤 모아두기.
                            // FX numbering starts at 1 from index 16, so this odd branch yields
                            // FX2 (17) and FX4 (19).
                            C.Channnel_Name2.Text = "FX" + (Out_IN * 24 + Num - 15).ToString();
                            C.GR_Meter_Show_B2.Visibility = Visibility.Hidden; C.GR_TB.Visibility = C.Is_Gate_ON_B2.Visibility = Visibility.Hidden; }
                        if (Out_IN * 24 + Num == 21)
                        {
                            C.Channnel_Name2.Text = "OSC";
                            // OSC takes its level from Another_Meter[1] instead of Channel_Meter;
                            // its GR and gate still use the default paths, but their displays are
                            // hidden.
                            Meter_Value_P = "Another_Meter[1]";
                            C.GR_Meter_Show_B2.Visibility = Visibility.Hidden; C.GR_TB.Visibility = C.Is_Gate_ON_B2.Visibility = Visibility.Hidden;
                        } // OSC GT 없어.
                        // Index 22 is MTX1, so this odd branch yields MTX2, MTX4, MTX6 and MTX8
                        // (indices 23, 25, 27, 29).
                        if (Out_IN * 24 + Num > 21 && Out_IN * 24 + Num < 30) C.Channnel_Name2.Text = "MTX" + (Out_IN * 24 + Num - 21).ToString();
                        if (Out_IN * 24 + Num == 31)
                        {
                            // R binds level, GR and gate to the second element of
                            // Another_Meter-based paths: Another_Meter[3], GR_Another_Meter[1] and
                            // MainLR_Gate_On[1]; its label carries no number.
                            C.Channnel_Name2.Text = "R";
                            Meter_Value_P = "Another_Meter[3]";
                            GR_Meter_Value_P = "GR_Another_Meter[1]";
                            GR_Meter_Gate_P = "MainLR_Gate_On[1]";
                        }


                        Binding Bind_C = new Binding(Meter_Value_P); Bind_C.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl2_V1.Channel_Meter_Value2_Property, Bind_C);
                        Binding Bind_GR = new Binding(GR_Meter_Value_P); Bind_GR.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl2_V1.GR_Meter_Value2_Property, Bind_GR);

                        Binding Bind_Gate = new Binding(GR_Meter_Gate_P); Bind_Gate.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl2_V1.Is_Gate_ON2_Property, Bind_Gate);

                        // Offset by 48 so that outputs use Meter_DataContents[48..79], after the
                        // 48 input entries; e.g. R at index 31 reads entry 79.
                        Binding Data_Context = new Binding("Meter_DataContents[" + (Out_IN * 24 + Num + 48).ToString() + "]");  // DataContext
                        Data_Context.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, DataContextProperty, Data_Context);

                        Binding V = new Binding();
                        V.Source = C;
                        V.Path = new PropertyPath("DataContext");
                        V.Mode = BindingMode.TwoWay;
                        V.Converter = new Model.Data_Visibility_Converter();

                        BindingOperations.SetBinding(C, VisibilityProperty, V);

                        // This starts from the input layout, then moves index 22 and up onto row
                        // 2: indices 22 and 23 go to columns 0 and 1, and 24–31 (Out_IN 1, Num
                        // 0–7) to columns 2–9. Row 0 thus holds BUS1–16, FX1–4, TB and OSC in
                        // columns 0–21, and row 2 holds MTX1–8, L and R in columns 0–9.
                        int X_Control = Num, Y_Control = Out_IN + (Out_IN > 0 ? 1 : 0);
                        if (Out_IN * 24 + Num > 21) { Y_Control = 2; if (Out_IN * 24 + Num > 21 && Out_IN * 24 + Num < 24) { X_Control = Out_IN * 24 + Num - 22; } else { X_Control += 2; } }

                        Grid.SetColumn(C, X_Control);
                        Grid.SetRow(C, Y_Control);

                        OMeter_Grid.Children.Add(C);

                        Ctrl_Group.Add(C);
                    }
                    else
                    {
                        UserCtrl.Meter_Ctrl_V1 C = new UserCtrl.Meter_Ctrl_V1();
                        // As in the odd branch, the gate indicator is hidden on every output
                        // meter.
                        C.Is_Gate_ON_B1.Visibility = Visibility.Hidden;




                        // These are the default paths; the TB and L cases below override some of
                        // them before the bindings are built.
                        string Meter_Value_P = "Channel_Meter", GR_Meter_Value_P = "Channel_GRMeter", GR_Meter_Gate_P = "Is_GATE_B_ON";
                        if (Out_IN * 24 + Num < 16) C.Channnel_Name1.Text = "BUS" + (Out_IN * 24 + Num + 1).ToString();
                        if (Out_IN * 24 + Num > 15 && Out_IN * 24 + Num < 20)
                        {
                            FX_Visibility1.Add(C);  // FX 용 컨트롤 모아두기.
                            C.Channnel_Name1.Text = "FX" + (Out_IN * 24 + Num - 15).ToString();
                            C.GR_Meter_Show_B1.Visibility = Visibility.Hidden; C.GR_TB.Visibility = C.Is_Gate_ON_B1.Visibility = Visibility.Hidden;
                        }
                        if (Out_IN * 24 + Num == 20)
                        {
                            C.Channnel_Name1.Text = "TB";
                            // TB takes its level from Another_Meter[0]; its GR and gate displays
                            // are hidden.
                            Meter_Value_P = "Another_Meter[0]";
                            C.GR_Meter_Show_B1.Visibility = Visibility.Hidden; C.GR_TB.Visibility = C.Is_Gate_ON_B1.Visibility = Visibility.Hidden;
                        }
                        if (Out_IN * 24 + Num > 21 && Out_IN * 24 + Num < 30) C.Channnel_Name1.Text = "MTX" + (Out_IN * 24 + Num - 21).ToString();
                        // L mirrors R one element lower: Another_Meter[2], GR_Another_Meter[0] and
                        // MainLR_Gate_On[0].
                        if (Out_IN * 24 + Num == 30)
                        {
                            C.Channnel_Name1.Text = "L";
                            Meter_Value_P = "Another_Meter[2]";
                            GR_Meter_Value_P = "GR_Another_Meter[0]";
                            GR_Meter_Gate_P = "MainLR_Gate_On[0]";
                        }


                        Binding Bind_C = new Binding(Meter_Value_P); Bind_C.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl_V1.Channel_Meter_Value1_Property, Bind_C);

                        Binding Bind_GR = new Binding(GR_Meter_Value_P); Bind_GR.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl_V1.GR_Meter_Value1_Property, Bind_GR);

                        Binding Bind_Gate = new Binding(GR_Meter_Gate_P); Bind_Gate.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, UserCtrl.Meter_Ctrl_V1.Is_Gate_ON1_Property, Bind_Gate);

                        // Same +48 offset as the odd branch, e.g. L at index 30 reads entry 78.
                        Binding Data_Context = new Binding("Meter_DataContents[" + (Out_IN * 24 + Num + 48).ToString() + "]");  // DataContext
                        Data_Context.Mode = BindingMode.TwoWay;
                        BindingOperations.SetBinding(C, DataContextProperty, Data_Context);

                        Binding V = new Binding();
                        V.Source = C;
                        V.Path = new PropertyPath("DataContext");
                        V.Mode = BindingMode.TwoWay;
                        V.Converter = new Model.Data_Visibility_Converter();

                        BindingOperations.SetBinding(C, VisibilityProperty, V);

                        int X_Control = Num, Y_Control = Out_IN + (Out_IN > 0 ? 1 : 0);
                        if (Out_IN * 24 + Num > 21) { Y_Control = 2; if (Out_IN * 24 + Num > 21 && Out_IN * 24 + Num < 24) { X_Control = Out_IN * 24 + Num - 22; } else { X_Control += 2; } }

                        Grid.SetColumn(C, X_Control);
                        Grid.SetRow(C, Y_Control);

                        OMeter_Grid.Children.Add(C);

                        Ctrl_Group.Add(C);
                    }


                }
            }
        }





        /// <summary>
        /// Relabels every meter from localized strings, using only the Ctrl_Group position: below
        /// 48, i is input i + 1; from 48 up, i − 48 is the output index. The even/odd test picks
        /// the cast that matches the type chosen by Num parity at creation. Unlike construction,
        /// input numbers are not zero-padded, e.g. position 2 becomes the "Meter_IN" string
        /// followed by 3.
        /// </summary>
        private void Language_Change()
        {
            for (int i = 0; i < Ctrl_Group.Count; i++)
            {
                if (i % 2 == 0)
                {
                    // Even positions: 48–62 are BUS1, 3, …, 15; 64 and 66 are FX1 and FX3; 68 is
                    // TB (output 20); 70–76 are MTX, where i + 1 − 70 gives 1, 3, 5, 7; and 78 is
                    // L.
                    if (i < 48) ((UserCtrl.Meter_Ctrl_V1)Ctrl_Group[i]).Channnel_Name1.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_IN") + (i + 1).ToString();
                    else if (i < 64) ((UserCtrl.Meter_Ctrl_V1)Ctrl_Group[i]).Channnel_Name1.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_BUS") + (i + 1 - 48).ToString();
                    else if (i < 68) ((UserCtrl.Meter_Ctrl_V1)Ctrl_Group[i]).Channnel_Name1.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_FX") + (i + 1 - 64).ToString();
                    else if (i == 68) ((UserCtrl.Meter_Ctrl_V1)Ctrl_Group[i]).Channnel_Name1.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_TB");
                    else if (i < 78) ((UserCtrl.Meter_Ctrl_V1)Ctrl_Group[i]).Channnel_Name1.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_MTX") + (i + 1 - 70).ToString();
                    else if (i == 78) ((UserCtrl.Meter_Ctrl_V1)Ctrl_Group[i]).Channnel_Name1.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_L");
                }
                else
                {
                    // Odd positions: 65 and 67 are FX2 and FX4, 69 is OSC, 71–77 are MTX2–MTX8 and
                    // 79 is R. The else-if order matters, because i == 69 must be tested before
                    // the i < 78 MTX case would catch it.
                    if (i < 48) ((UserCtrl.Meter_Ctrl2_V1)Ctrl_Group[i]).Channnel_Name2.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_IN") + (i + 1).ToString();
                    else if (i < 64) ((UserCtrl.Meter_Ctrl2_V1)Ctrl_Group[i]).Channnel_Name2.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_BUS") + (i + 1 - 48).ToString();
                    else if (i < 68) ((UserCtrl.Meter_Ctrl2_V1)Ctrl_Group[i]).Channnel_Name2.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_FX") + (i + 1 - 64).ToString();
                    else if (i == 69) ((UserCtrl.Meter_Ctrl2_V1)Ctrl_Group[i]).Channnel_Name2.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_OSC");
                    else if (i < 78) ((UserCtrl.Meter_Ctrl2_V1)Ctrl_Group[i]).Channnel_Name2.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_MTX") + (i + 1 - 70).ToString();
                    else if (i == 79) ((UserCtrl.Meter_Ctrl2_V1)Ctrl_Group[i]).Channnel_Name2.Text = Library_For_All.LocalizationXamlManager.GetString("Meter_R");
                }
            }
        }






    }
}
