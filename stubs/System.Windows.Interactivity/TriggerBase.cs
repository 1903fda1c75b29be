// Stand-in for Blend's System.Windows.Interactivity: triggers, which run their actions.
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : AttachedObject
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(AttachableCollection<TriggerAction>), typeof(TriggerBase), new PropertyMetadata(null));

        protected TriggerBase()
        {
            // Held as a property value, so that the actions' bindings reach the DataContext through the trigger
            SetValue(ActionsPropertyKey, new AttachableCollection<TriggerAction>());
        }

        public AttachableCollection<TriggerAction> Actions => (AttachableCollection<TriggerAction>)GetValue(ActionsPropertyKey.DependencyProperty);

        protected override void OnAttached()
        {
            Actions.Attach(AssociatedObject);
        }

        protected override void OnDetaching()
        {
            Actions.Detach();
        }

        protected void InvokeActions(object parameter)
        {
            // This stub raises no PreviewInvoke. Blend's trigger raises it before the actions run
            // and skips them when a handler cancels.
            foreach (TriggerAction action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }
    }

    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
