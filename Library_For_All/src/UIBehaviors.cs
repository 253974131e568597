/*
 * Defines an attached property that lets an element take a whole collection of Interactivity event
 * triggers as one settable value. When the value changes, the callback moves triggers into and out
 * of the element's own Interaction trigger collection, so that collection follows the current
 * value.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Interactivity;
using EventTrigger = System.Windows.Interactivity.EventTrigger;
using TriggerCollection = System.Windows.Interactivity.TriggerCollection;

namespace Library_For_All
{
    public static class UIBehaviors
    {
        public static readonly DependencyProperty AttachedTriggersProperty =
            DependencyProperty.RegisterAttached("AttachedTriggers",
                                                typeof(EventTriggerCollection),
                                                typeof(UIBehaviors),
                                                new PropertyMetadata(null, OnAttachedTriggersChanged));


        /// <summary>
        /// Removes the old collection's triggers before adding the new one's, so a replaced value
        /// leaves no stale triggers behind; a null on either side is skipped. Triggers added to the
        /// element by other means are left alone.
        /// </summary>
        static void OnAttachedTriggersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TriggerCollection attachee = Interaction.GetTriggers(d);

            if (e.OldValue != null)
            {
                foreach (EventTrigger trigger in (EventTriggerCollection)e.OldValue)
                {
                    attachee.Remove(trigger);
                }
            }
            if (e.NewValue != null)
            {
                foreach (EventTrigger trigger in (EventTriggerCollection)e.NewValue)
                {
                    attachee.Add(trigger);
                }
            }
        }


        //Setter for the AttachedTriggers property
        public static void SetAttachedTriggers(DependencyObject element, EventTriggerCollection value)
        {
            // Only assigning a different collection fires OnAttachedTriggersChanged. Adding items
            // to an already-assigned collection raises no change and attaches nothing.
            element.SetValue(AttachedTriggersProperty, value);
        }

        //Getter for the AttachedTriggers property
        public static EventTriggerCollection GetAttachedTriggers(DependencyObject element)
        {
            return (EventTriggerCollection)element.GetValue(AttachedTriggersProperty);
        }
    }

    /// <summary>
    /// A non-generic subclass gives XAML a concrete type it can create as the property value.
    /// </summary>
    public class EventTriggerCollection : Collection<EventTrigger>
    {
    }
}
