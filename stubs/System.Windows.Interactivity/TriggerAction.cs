// Stand-in for Blend's System.Windows.Interactivity: actions, which a trigger runs.
namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : AttachedObject
    {
        internal void CallInvoke(object parameter)
        {
            // This stub has no IsEnabled; Blend's skips disabled actions.
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
