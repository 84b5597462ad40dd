// A stand-in for DevExpress MVVM (no registry here serves it): what QuameLio's views use to find
// views, make view models and attach behaviors, written from QuameLio's calls.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Mvvm.UI
{
    /// <summary>
    /// Makes a view from its type name.
    /// </summary>
    public class ViewLocator
    {
        readonly Assembly[] assemblies;

        public ViewLocator(Assembly[] assemblies)
        {
            this.assemblies = assemblies;
        }

        public static ViewLocator Default { get; set; }

        public object ResolveView(string name)
        {
            // A name that matches no type throws here, unlike DevExpress, which shows a fallback
            // view naming the missing type.
            return Activator.CreateInstance(this.assemblies.SelectMany(a => a.GetTypes()).First(t => t.Name == name));
        }
    }

    /// <summary>
    /// Gives a view the POCO view model of the named type.
    /// </summary>
    public class ViewModelSourceExtension : MarkupExtension
    {
        public Type Type { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return POCO.ViewModelSource.Create(this.Type);
        }
    }

    public abstract class Behavior : Freezable
    {
        protected DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            this.AssociatedObject = associatedObject;
            this.OnAttached();
        }

        protected abstract void OnAttached();

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }
    }

    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(FreezableCollection<Behavior>), typeof(Interaction));

        /// <summary>
        /// The element's behaviors; each one added is attached to the element.
        /// </summary>
        public static FreezableCollection<Behavior> GetBehaviors(DependencyObject element)
        {
            FreezableCollection<Behavior> behaviors = (FreezableCollection<Behavior>)element.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new FreezableCollection<Behavior>();
                ((INotifyCollectionChanged)behaviors).CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
                {
                    // Only added behaviors are attached; a removed behavior stays attached in this
                    // stub, unlike DevExpress, which detaches it.
                    foreach (Behavior behavior in e.NewItems ?? new Behavior[0])
                    {
                        behavior.Attach(element);
                    }
                };
                element.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }

    /// <summary>
    /// Runs Command when the element raises the named event.
    /// </summary>
    public class EventToCommand : Behavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(EventToCommand));

        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        public string EventName { get; set; }

        protected override void OnAttached()
        {
            EventInfo raised = this.AssociatedObject.GetType().GetEvent(this.EventName);
            MethodInfo handler = typeof(EventToCommand).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            raised.AddEventHandler(this.AssociatedObject, Delegate.CreateDelegate(raised.EventHandlerType, this, handler));
        }

        void OnEvent(object sender, EventArgs e)
        {
            ICommand command = this.Command;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
