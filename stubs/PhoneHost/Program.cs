// Stands in for the phone that hosts the app: loads it, makes its output folder the working
// folder, creates App, raises Launching, navigates to the manifest's start page, then reads touch
// commands from standard input, one a line, runs each on the dispatcher and prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public static class Program
    {
        private static bool FClosed;

        public static int Main(string[] args)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Assembly app = Assembly.Load("Cryp2pass");
            // This creates the first Application subclass found in the assembly, whereas the phone
            // creates the entry point type named in the app's AppManifest.xaml.
            Run(() => Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application)))));
            Run(() => PhoneApplicationService.Current.RaiseLaunching());
            string start = (string)XDocument.Load("WMAppManifest.xml").Descendants("DefaultTask").First().Attribute("NavigationPage");
            Run(() => PhoneApplicationFrame.Current.Navigate(new Uri("/" + start, UriKind.Relative)));
            Screen.Print();
            string line;
            while (!FClosed && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                try
                {
                    Execute(line.Trim());
                }
                catch (UserError e)
                {
                    Console.WriteLine("! " + e.Message);
                }
                if (!FClosed)
                    Screen.Print();
                else
                    Screen.PrintLog();
            }
            return 0;
        }

        private static void Run(Action work)
        {
            Deployment.Current.Dispatcher.BeginInvoke(work);
            Deployment.Current.Dispatcher.Pump();
        }

        private static void Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1] : "";
            string[] parts = rest.Split(' ');
            switch (words[0])
            {
                case "show":
                    break;
                case "type":
                    Type(parts[0], rest.Length > parts[0].Length ? rest.Substring(parts[0].Length + 1) : "");
                    break;
                case "tap":
                    ButtonBase button = Find<ButtonBase>(rest);
                    if (!button.IsEnabled)
                        throw new UserError(rest + " is disabled");
                    Run(() => button.RaiseClick());
                    break;
                case "check":
                    ToggleButton toggle = Find<ToggleButton>(parts[0]);
                    Run(() => toggle.IsChecked = parts[1] == "on");
                    break;
                case "slide":
                    RangeBase range = Find<RangeBase>(parts[0]);
                    Run(() => range.Value = double.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "date":
                    DatePicker picker = Find<DatePicker>(parts[0]);
                    Run(() => picker.Value = DateTime.ParseExact(parts[1], "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case "select":
                    Select(string.Join(" ", parts.Take(parts.Length - 1)), int.Parse(parts.Last()));
                    break;
                case "item":
                    Item(parts[0], int.Parse(parts[1]), string.Join(" ", parts.Skip(2)));
                    break;
                case "appbar":
                    AppBar(rest);
                    break;
                case "pinch":
                    Pinch(double.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "back":
                    Back();
                    break;
                case "navigate":
                    Run(() => PhoneApplicationFrame.Current.Navigate(new Uri(rest, UriKind.Relative)));
                    break;
                case "answer":
                    MessageBox.CancelNext = rest == "cancel";
                    break;
                case "wait":
                    DateTime until = DateTime.Now.AddSeconds(double.Parse(rest, CultureInfo.InvariantCulture));
                    while (DateTime.Now < until)
                    {
                        Thread.Sleep(50);
                        Run(() => { });
                    }
                    break;
                case "deactivate":
                    Run(() => PhoneApplicationFrame.Current.Leave());
                    Run(() => PhoneApplicationService.Current.RaiseDeactivated());
                    break;
                case "activate":
                    Run(() => PhoneApplicationService.Current.RaiseActivated(true));
                    Run(() => PhoneApplicationFrame.Current.Return());
                    break;
                case "exit":
                    Close();
                    break;
                default:
                    throw new UserError("unknown command " + words[0]);
            }
        }

        private static void Close()
        {
            Run(() => PhoneApplicationService.Current.RaiseClosing());
            Console.WriteLine("app closed");
            FClosed = true;
        }

        private static void Type(string name, string text)
        {
            Control box = Find<Control>(name);
            Run(() => box.RaiseFocus(true));
            if (box is PasswordBox)
                Run(() => ((PasswordBox)box).Password = text);
            else if (box is TextBox)
                Run(() => ((TextBox)box).Text = text);
            else
                throw new UserError(name + " takes no text");
            Run(() => box.RaiseFocus(false));
        }

        private static void Select(string name, int index)
        {
            FrameworkElement element = Screen.Find(name);
            PanoramaItem page = element as PanoramaItem;
            if (page != null)
                element = Screen.Tree(page).Skip(1).FirstOrDefault(e => e is Selector);
            if (element is LongListSelector)
            {
                LongListSelector list = (LongListSelector)element;
                object item = Screen.Items(list).ElementAtOrDefault(index);
                Run(() => list.SelectedItem = item);
            }
            else if (element is Selector)
                Run(() => ((Selector)element).SelectedIndex = index);
            else
                throw new UserError("no list " + name);
        }

        private static void Item(string name, int index, string label)
        {
            FrameworkElement list = Screen.Find(name);
            object item = Screen.Items(list).ElementAtOrDefault(index);
            if (item == null)
                throw new UserError("no item " + index + " in " + name);
            FrameworkElement root = Screen.BuildItem(list, item);
            foreach (FrameworkElement element in Screen.Tree(root))
            {
                ButtonBase button = element as ButtonBase;
                if (button != null && Screen.Label(button) == label)
                {
                    Run(() => button.RaiseClick());
                    return;
                }
                ContextMenu menu = ContextMenuService.GetContextMenu(element);
                MenuItem menuItem = menu == null ? null : menu.Items.OfType<MenuItem>().FirstOrDefault(m => Convert.ToString(m.Header) == label);
                if (menuItem != null)
                {
                    Run(() => menu.RaiseLoaded());
                    Run(() => menuItem.RaiseClick());
                    Run(() => menu.RaiseUnloaded());
                    return;
                }
            }
            throw new UserError("no " + label + " in item " + index + " of " + name);
        }

        private static void AppBar(string text)
        {
            PhoneApplicationPage page = Screen.Page;
            IApplicationBar bar = page == null ? null : page.ApplicationBar;
            ApplicationBarMenuItem button = bar == null || !bar.IsVisible ? null
                : Screen.AppBarItems(bar).FirstOrDefault(b => b.Text == text);
            if (button == null)
                throw new UserError("no app bar button " + text);
            if (!button.IsEnabled)
                throw new UserError(text + " is disabled");
            Run(() => button.RaiseClick());
        }

        /// <summary>
        /// Prints the screen while the fingers are down, then lifts them.
        /// </summary>
        private static void Pinch(double ratio)
        {
            List<GestureListener> listeners = Screen.Tree(Screen.Surface).Select(e => GestureService.FindGestureListener(e)).Where(l => l != null).ToList();
            foreach (GestureListener listener in listeners)
                Run(() => listener.PinchMove(ratio));
            Console.WriteLine("(fingers down)");
            Screen.Print();
            foreach (GestureListener listener in listeners)
                Run(() => listener.PinchEnd(ratio));
        }

        private static void Back()
        {
            bool cancelled = false;
            Run(() => cancelled = Screen.Page.PressBack());
            if (cancelled)
                return;
            if (PhoneApplicationFrame.Current.CanGoBack)
                Run(() => PhoneApplicationFrame.Current.GoBack());
            else
                Close();
        }

        private static T Find<T>(string name) where T : FrameworkElement
        {
            T element = Screen.Find(name) as T;
            if (element == null)
                throw new UserError("no " + typeof(T).Name + " " + name);
            return element;
        }
    }

    internal class UserError : Exception
    {
        public UserError(string message) : base(message) { }
    }
}
