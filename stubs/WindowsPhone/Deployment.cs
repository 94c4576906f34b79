// Stands in for the phone's System.Windows.Deployment: the running app's deployment, whose
// dispatcher is the one of every element.
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        private static readonly Dispatcher FDispatcher = new Dispatcher();

        public Dispatcher Dispatcher
        {
            get { return FDispatcher; }
        }
    }

    public class Deployment : DependencyObject
    {
        private static readonly Deployment FCurrent = new Deployment();

        public static Deployment Current
        {
            get { return FCurrent; }
        }
    }
}
