/*
 * Base for objects that raise PropertyChanged, with overloads that take ready-made event args, a
 * property name, or a lambda that names the property; each overload ends in the event-args
 * version.
 */
using System.ComponentModel;
using System.Linq.Expressions;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot lead to invoking null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Accepts only a lambda of the form () =&gt; Property on the instance or on a captured
        /// variable, because the body must be a member access whose target is a constant; a static
        /// property, or a chain such as () =&gt; a.b.c, fails the Ensure checks.
        /// </summary>
        protected virtual void OnPropertyChanged<TProperty>(Expression<System.Func<TProperty>> propertyNameExpression)
        {
            Ensure.Argument.NotNull(propertyNameExpression);
            var memberExpression = propertyNameExpression.Body as MemberExpression;
            Ensure.Operation.ObjectNotNull(memberExpression);
            var constExpression = memberExpression.Expression as ConstantExpression;
            Ensure.Operation.ObjectNotNull(constExpression);

            OnPropertyChanged(memberExpression.Member.Name);
        }
    }
}
