/*
 * Base class that lets derived classes announce a changed property through PropertyChanged; with
 * no subscribers, raising the event does nothing.
 */
using System.ComponentModel;

namespace Library_For_All
{
    [System.Serializable]
    public class Ctrl_PropertyChanged : INotifyPropertyChanged
    {
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Keeps event subscribers out of the serialized object graph, since the class itself is
        /// marked serializable.
        /// </summary>
        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
