/*
 * Provides Ctrl_PropertyChanged, whose OnPropertyChanged raises PropertyChanged with this object
 * and the given name, only when a handler is attached.
 */
namespace User_Ctrl
{
	public class User_Ctrl_Class
	{
		public class Ctrl_PropertyChanged : System.ComponentModel.INotifyPropertyChanged  //用于控件属性类，继承此类可以监控属性是否改变
		{
			protected virtual void OnPropertyChanged(string propertyName)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));  
				}
			}
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		}
	}
}
