/*
 * Base behavior that keeps its own BindingContext equal to the attached element's, so bindings set
 * on the behavior resolve against the element's context. It copies the context on attach and again
 * on every BindingContextChanged until it is detached.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.Behaviors
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            // Must be set before BindingContext below, because that assignment calls
            // OnBindingContextChanged, which reads AssociatedObject.
            AssociatedObject = bindable;
            if (bindable.BindingContext != null)
                BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
