// Stand-in for Blend's System.Windows.Interactivity: a collection that attaches its items to the element it is
// attached to, also when they are added later.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public class AttachableCollection<T> : FreezableCollection<T> where T : AttachedObject
    {
        public AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            foreach (T item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        public void Detach()
        {
            foreach (T item in this)
            {
                item.Detach();
            }
            AssociatedObject = null;
        }

        /// <summary>
        /// Clear raises Reset without OldItems, so in this stub cleared items stay attached.
        /// Blend's collection keeps a snapshot and detaches them.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.Detach();
                }
            }
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.Attach(AssociatedObject);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new AttachableCollection<T>();
        }
    }
}
