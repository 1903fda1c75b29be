// Stand-in for Blend's System.Windows.Interactivity: the attached Behaviors and Triggers collections of XAML.
namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        // Registered under other names, so that XAML adds to the collection that GetBehaviors and GetTriggers create
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(AttachableCollection<Behavior>), typeof(Interaction));

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(AttachableCollection<TriggerBase>), typeof(Interaction));

        public static AttachableCollection<Behavior> GetBehaviors(DependencyObject obj)
        {
            return GetCollection<Behavior>(obj, BehaviorsProperty);
        }

        public static AttachableCollection<TriggerBase> GetTriggers(DependencyObject obj)
        {
            return GetCollection<TriggerBase>(obj, TriggersProperty);
        }

        private static AttachableCollection<T> GetCollection<T>(DependencyObject obj, DependencyProperty property)
            where T : AttachedObject
        {
            var collection = (AttachableCollection<T>)obj.GetValue(property);
            if (collection == null)
            {
                collection = new AttachableCollection<T>();
                obj.SetValue(property, collection);
                // Only collections made here get attached in this stub; Blend attaches in a change
                // callback of the property, so any collection set on it is attached.
                collection.Attach(obj);
            }
            return collection;
        }
    }
}
