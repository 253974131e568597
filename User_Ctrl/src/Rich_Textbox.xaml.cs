/*
 * Renders a bindable list of Rich_Text_Class items as one paragraph of bold runs in RTB, each run
 * coloured by its item's brush. When ItemsSource changes, the collection-change and per-item
 * property-change subscriptions move from the old list to the new one. After that, any collection
 * change or item property change rebuilds the whole document through Refersh_UI. Items are cast to
 * INotifyPropertyChanged and Rich_Text_Class without checks, so every item has to be a
 * Rich_Text_Class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Specialized;
using System.ComponentModel;
namespace User_Ctrl
{
    /// <summary>
    /// Rich_Textbox.xaml 的交互逻辑
    /// </summary>
    public partial class Rich_Textbox : UserControl
    {
        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(IEnumerable<object>),
                typeof(Rich_Textbox),
                new UIPropertyMetadata(new PropertyChangedCallback(ItemsSource_Change)));

        /// <summary>
        /// Static callback that forwards the old and new values to the instance.
        /// </summary>
        public static void ItemsSource_Change(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Rich_Textbox temp_Rich_Textbox = d as Rich_Textbox;
            if (temp_Rich_Textbox != null)
                temp_Rich_Textbox.OnItemsSourceChanged((IEnumerable<object>)e.OldValue, (IEnumerable<object>)e.NewValue);
        }

        /// <summary>
        /// Detaches from the old list before attaching to the new one, so a list that has been
        /// swapped out no longer triggers redraws. It then redraws once.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable<object> oldValue, IEnumerable<object> newValue)
        {
            INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
            if (null != oldValueINotifyCollectionChanged)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= new
                NotifyCollectionChangedEventHandler(newValueINotifyCollectionChanged_CollectionChanged);
            }
            INotifyCollectionChanged newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;
            if (null != newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged +=
                 new NotifyCollectionChangedEventHandler(newValueINotifyCollectionChanged_CollectionChanged);
            }
            if (null != oldValue)
            {
                // Takes a snapshot of the old items and unhooks each from Source_Change.
                List<object> mObservableCollection = oldValue.ToList();
                if (null != mObservableCollection)
                {
                    for (int i = 0; i < mObservableCollection.Count(); i++)
                    {
                        INotifyPropertyChanged temp = mObservableCollection[i] as INotifyPropertyChanged;
                        temp.PropertyChanged -= Source_Change;
                    }
                }
            }
            if (null != newValue)
            {
                List<object> mObservableCollection = newValue.ToList();
                if (null != mObservableCollection)
                {
                    for (int i = 0; i < mObservableCollection.Count(); i++)
                    {
                        INotifyPropertyChanged temp = mObservableCollection[i] as INotifyPropertyChanged;
                        temp.PropertyChanged += Source_Change;
                    }
                }

            }
            Refersh_UI();
        }

        /// <summary>
        /// A change to any property of any item, Text or Text_Brush, triggers a full rebuild.
        /// </summary>
        private void Source_Change(object Sender, PropertyChangedEventArgs e)
        {
            Refersh_UI();
        }
        /// <summary>
        /// Items may have been added. Each current item's handler is removed and then added, so an
        /// item that was already hooked still ends up with one subscription, not two. Then it
        /// redraws.
        /// </summary>
        private void newValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            List<object> mObservableCollection = ItemsSource.ToList();
            if (null != mObservableCollection)
            {
                for (int i = 0; i < mObservableCollection.Count(); i++)
                {
                    INotifyPropertyChanged temp = mObservableCollection[i] as INotifyPropertyChanged;
                    temp.PropertyChanged -= Source_Change;
                    temp.PropertyChanged += Source_Change;
                }
            }
            Refersh_UI();
        }
        /// <summary>
        /// Replaces the document with a new one holding a single paragraph, so no earlier runs
        /// survive; with a null ItemsSource the box is left empty. Each item becomes
        /// Bold(Run(Text)), with the Bold's Foreground set to Text_Brush.
        /// </summary>
        public void Refersh_UI()
        {
            Paragraph mParagraph = new Paragraph();
            RTB.Document = new FlowDocument(mParagraph);
            if (ItemsSource == null)
                return;
            List<object> Obll = ItemsSource.ToList();
            foreach (object item in Obll)
            {
                Rich_Text_Class temp = item as Rich_Text_Class;
                mParagraph.Inlines.Add(new Bold(new Run(temp.Text)) { Foreground = temp.Text_Brush });
            }

        }
        public Rich_Textbox()
        {
            InitializeComponent();

        }
    }
    /// <summary>
    /// One coloured piece of text. Both setters raise property change on every assignment, even for
    /// an equal value, and Rich_Textbox redraws everything each time.
    /// </summary>
    public class Rich_Text_Class : User_Ctrl_Class.Ctrl_PropertyChanged
    {
        private string _Text;

        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                OnPropertyChanged("Text");
            }
        }
        private Brush _Text_Brush;

        public Brush Text_Brush
        {
            get { return _Text_Brush; }
            set
            {
                _Text_Brush = value;
                OnPropertyChanged("Text_Brush");
            }
        }
        public Rich_Text_Class()
        { }
    }
}
