// Stand-in for Blend's System.Windows.Interactivity: behaviors that add to the element they are attached to.
namespace System.Windows.Interactivity
{
    public abstract class Behavior : AttachedObject
    {
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
