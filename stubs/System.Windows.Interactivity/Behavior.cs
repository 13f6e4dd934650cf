// Stand-in for System.Windows.Interactivity's Behavior<T> (Blend SDK, not served here): a behaviour is attached to one
// element, which it reaches as AssociatedObject, and hooks it in OnAttached.
namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = (T)associatedObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }
}
