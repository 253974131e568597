// Stand-in for the Blend SDK's Microsoft.Expression.Interactions (not served here): calls the named public
// method (object sender, RoutedEventArgs e) on its target object when its trigger fires.
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace Microsoft.Expression.Interactivity.Core
{
    public class CallMethodAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty TargetObjectProperty =
            DependencyProperty.Register("TargetObject", typeof(object), typeof(CallMethodAction), new PropertyMetadata(null));

        public string MethodName { get; set; }

        public object TargetObject
        {
            get { return GetValue(TargetObjectProperty); }
            set { SetValue(TargetObjectProperty, value); }
        }

        /// <summary>
        /// Only public (sender, args) methods are matched here, and the first match found is
        /// called. Blend's CallMethodAction also calls a parameterless method of that name.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            object target = TargetObject ?? AssociatedObject;
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] p = method.GetParameters();
                if (method.Name == MethodName && p.Length == 2 && p[1].ParameterType.IsInstanceOfType(parameter))
                {
                    method.Invoke(target, new object[] { AssociatedObject, parameter });
                    return;
                }
            }
        }
    }
}
