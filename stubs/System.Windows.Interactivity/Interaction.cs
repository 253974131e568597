// Stand-in for the Blend SDK's System.Windows.Interactivity (not served here): event triggers whose actions
// run when the element raises the named CLR event. Triggers and actions are Freezables held in collections
// on the element, so bindings on the actions resolve against the element's DataContext.
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Animatable
    {
        /// <summary>
        /// Set just before each Invoke, so it stays null until the event first fires; the Blend SDK
        /// sets it when the action attaches.
        /// </summary>
        public DependencyObject AssociatedObject { get; internal set; }

        /// <summary>
        /// No IsEnabled check here, unlike the Blend SDK, where a disabled action is not invoked.
        /// </summary>
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    public class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
    }

    [ContentProperty("Actions")]
    public class EventTrigger : Animatable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(TriggerActionCollection), typeof(EventTrigger), new PropertyMetadata(null));

        private DependencyObject source;
        private EventInfo eventInfo;
        private Delegate handler;

        public EventTrigger()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        /// <summary>
        /// Plain property without a default, so it can't be bound and a null name throws in Attach;
        /// the Blend SDK's is a dependency property defaulting to Loaded.
        /// </summary>
        public string EventName { get; set; }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsPropertyKey.DependencyProperty); }
        }

        internal void Attach(DependencyObject element)
        {
            Detach();
            source = element;
            eventInfo = element.GetType().GetEvent(EventName);
            if (eventInfo == null) return;
            MethodInfo method = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            eventInfo.AddEventHandler(element, handler);
        }

        internal void Detach()
        {
            if (eventInfo != null && handler != null) eventInfo.RemoveEventHandler(source, handler);
            source = null;
            eventInfo = null;
            handler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (TriggerAction action in Actions)
            {
                action.AssociatedObject = source;
                action.CallInvoke(e);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    public class TriggerCollection : FreezableCollection<EventTrigger>
    {
        private readonly DependencyObject owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this.owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public TriggerCollection()
        {
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (EventTrigger trigger in e.OldItems) trigger.Detach();
            if (e.NewItems != null)
                foreach (EventTrigger trigger in e.NewItems) trigger.Attach(owner);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }
}
