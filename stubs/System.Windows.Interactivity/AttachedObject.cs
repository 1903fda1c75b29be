// Stand-in for Blend's System.Windows.Interactivity (not served by NuGet): the base of behaviors, triggers and
// actions. They are Freezables, so that bindings on them reach the DataContext of the element they are attached to.
using System;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class AttachedObject : Animatable
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
