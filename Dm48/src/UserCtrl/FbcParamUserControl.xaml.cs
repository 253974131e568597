/*
 * Mirrors five string dependency properties into the Text of named elements from the XAML, so
 * bindings or setters on the properties update what is shown. Show_Text through Show_Text3 share
 * one change callback that rewrites all four text fields together, while Type_Name has its own
 * callback for a single label. Every property defaults to the empty string, and WPF does not run
 * change callbacks for the default value, so the fields keep their XAML text until the first real
 * change.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// FbcParamUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FbcParamUserControl : UserControl
    {//Dependency property
        public string Show_Text
        {
            get { return (string)GetValue(Show_TextProperty); }
            set { SetValue(Show_TextProperty, value); }
        }
        public static readonly DependencyProperty Show_TextProperty =
            DependencyProperty.Register("Show_Text", typeof(string), typeof(FbcParamUserControl), new PropertyMetadata("", new PropertyChangedCallback(FbcParamUserControl.Show_Text_Change_P)));  // property change
        /// <summary>
        /// Static bridge required by the registration: it casts the sender to this control and
        /// refreshes that instance. Show_Text, Show_Text1, Show_Text2 and Show_Text3 all register
        /// this same callback.
        /// </summary>
        public static void Show_Text_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((FbcParamUserControl)d).Show_Text_Change(); }
        
        public string Show_Text1
        {
            get { return (string)GetValue(Show_Text1Property); }
            set { SetValue(Show_Text1Property, value); }
        }
        /// <summary>
        /// Because this shares the Show_Text callback, changing it also rewrites the other three
        /// fields from their current values.
        /// </summary>
        public static readonly DependencyProperty Show_Text1Property =
            DependencyProperty.Register("Show_Text1", typeof(string), typeof(FbcParamUserControl), new PropertyMetadata("", new PropertyChangedCallback(FbcParamUserControl.Show_Text_Change_P)));
        
        public string Show_Text2
        {
            get { return (string)GetValue(Show_Text2Property); }
            set { SetValue(Show_Text2Property, value); }
        }
        public static readonly DependencyProperty Show_Text2Property =
            DependencyProperty.Register("Show_Text2", typeof(string), typeof(FbcParamUserControl), new PropertyMetadata("", new PropertyChangedCallback(FbcParamUserControl.Show_Text_Change_P)));
        
        public string Show_Text3
        {
            get { return (string)GetValue(Show_Text3Property); }
            set { SetValue(Show_Text3Property, value); }
        }
        public static readonly DependencyProperty Show_Text3Property =
            DependencyProperty.Register("Show_Text3", typeof(string), typeof(FbcParamUserControl), new PropertyMetadata("", new PropertyChangedCallback(FbcParamUserControl.Show_Text_Change_P)));

        

        public string Type_Name
        {
            get { return (string)GetValue(Type_NameProperty); }
            set { SetValue(Type_NameProperty, value); }
        }
        public static readonly DependencyProperty Type_NameProperty =
            DependencyProperty.Register("Type_Name", typeof(string), typeof(FbcParamUserControl), new PropertyMetadata("", new PropertyChangedCallback(FbcParamUserControl.Type_Name_Change_P)));
        /// <summary>
        /// Static bridge for Type_Name, routing the change to the instance method.
        /// </summary>
        public static void Type_Name_Change_P(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((FbcParamUserControl)d).Type_Name_Change(); }

        

        public FbcParamUserControl()
        {
            InitializeComponent();
        }

        public void Type_Name_Change()
        { Type_Name_TB.Text = Type_Name; }

        /// <summary>
        /// The numbering is offset by one: Show_Text goes to TEXT1_TB and Show_Text3 goes to
        /// TEXT4_TB. Keep that mapping when adding fields.
        /// </summary>
        public void Show_Text_Change()
        {
            TEXT1_TB.Text = Show_Text;
            TEXT2_TB.Text = Show_Text1;
            TEXT3_TB.Text = Show_Text2;
            TEXT4_TB.Text = Show_Text3;
        }
    }
}
