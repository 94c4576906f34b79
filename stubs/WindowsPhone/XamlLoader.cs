// Stands in for the phone's XAML parser behind Application.LoadComponent: builds the element tree
// of the stand-in types from a .xaml embedded in the app, registers names, wires event attributes
// to the component's handler methods and sets plain-valued properties. Markup extensions and
// attached properties are skipped, but for a {Binding} path kept for the host's screen print and a
// {StaticResource} found among the page's or the application's resources. A template keeps its
// XAML, to be built later for one item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DefaultNamespaces = { "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows" };
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The root element of an embedded .xaml, "/Assembly;component/Path.xaml".
        /// </summary>
        public static XElement ReadResource(Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            Assembly assembly = Assembly.Load(parts[0]);
            using (Stream stream = assembly.GetManifestResourceStream(parts[1]))
                return stream == null ? null : XDocument.Load(stream).Root;
        }

        /// <summary>
        /// The default style of a control type, from Themes/generic.xaml in its assembly.
        /// </summary>
        public static Style DefaultStyle(Type key)
        {
            XElement root = ReadResource(new Uri("/" + key.Assembly.GetName().Name + ";component/Themes/generic.xaml", UriKind.Relative));
            if (root == null)
                return null;
            ResourceDictionary styles = new ResourceDictionary();
            Load(styles, root);
            object style;
            return styles.TryGetValue(key, out style) ? style as Style : null;
        }

        public static void Load(object component, XElement root)
        {
            Apply(component, root, component, component as FrameworkElement);
        }

        /// <summary>
        /// Builds one copy of a template's elements; events go to the component the template came
        /// from.
        /// </summary>
        public static FrameworkElement Build(XElement xaml, object component)
        {
            if (xaml == null)
                return null;
            FrameworkElement root = (FrameworkElement)Create(xaml);
            Apply(root, xaml, component, root);
            return root;
        }

        private static object Create(XElement element)
        {
            Type type = ResolveType(element.Name);
            if (type == null)
                throw new InvalidOperationException("The phone stand-in has no type for the XAML element " + element.Name);
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Types are found by full name among the assemblies already loaded. For the default XAML
        /// namespace, three fixed namespaces are tried in order, where the phone's parser maps each
        /// XML namespace to its own CLR namespaces.
        /// </summary>
        private static Type ResolveType(XName name)
        {
            string ns = name.NamespaceName;
            IEnumerable<string> candidates;
            if (ns.StartsWith("clr-namespace:"))
            {
                string[] parts = ns.Substring(14).Split(';');
                candidates = new[] { parts[0] + "." + name.LocalName };
                string assemblyName = parts.Length > 1 ? parts[1].Replace("assembly=", "") : null;
                try
                {
                    if (assemblyName != null)
                        Assembly.Load(assemblyName);
                }
                catch (IOException)
                {
                    // The phone's own assemblies are all in this stand-in.
                }
            }
            else
                candidates = DefaultNamespaces.Select(n => n + "." + name.LocalName);
            foreach (string fullName in candidates)
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(fullName);
                    if (type != null)
                        return type;
                }
            return null;
        }

        private static void Apply(object target, XElement element, object component, FrameworkElement scope)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration || attribute.Name == X + "Class" || attribute.Name == X + "Key")
                    continue;
                if (attribute.Name == X + "Name")
                {
                    Register(scope, attribute.Value, target);
                    continue;
                }
                if (attribute.Name.NamespaceName != "" || attribute.Name.LocalName.Contains("."))
                    continue;
                string name = attribute.Name.LocalName;
                EventInfo evt = type.GetEvent(name);
                if (evt != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, Instance);
                    evt.AddEventHandler(target, Delegate.CreateDelegate(evt.EventHandlerType, component, handler));
                    continue;
                }
                PropertyInfo property = type.GetProperty(name);
                if (property == null || !property.CanWrite)
                    continue;
                object value;
                if (attribute.Value.StartsWith("{"))
                    ApplyMarkup(target, property, attribute.Value, component);
                else if (TryConvert(attribute.Value, property.PropertyType, element, out value))
                    property.SetValue(target, value);
            }

            FrameworkTemplate template = target as FrameworkTemplate;
            if (template != null)
            {
                template.Xaml = element.Elements().FirstOrDefault();
                template.Component = component;
                return;
            }

            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    object content = Create(child);
                    Apply(content, child, component, scope);
                    AddContent(target, content, child);
                    continue;
                }
                string ownerName = child.Name.LocalName.Substring(0, dot);
                string propertyName = child.Name.LocalName.Substring(dot + 1);
                Type owner = ResolveType(child.Name.Namespace + ownerName);
                MethodInfo setter = null;
                PropertyInfo property = null;
                if (owner != null && !owner.IsAssignableFrom(type))
                    setter = owner.GetMethod("Set" + propertyName, BindingFlags.Static | BindingFlags.Public);
                else
                    property = type.GetProperty(propertyName);
                if (setter == null && property == null)
                    continue;
                object current = property == null ? null : property.GetValue(target);
                bool isCollection = current is IDictionary || (current is IList && !property.CanWrite);
                foreach (XElement valueElement in child.Elements())
                {
                    object value = Create(valueElement);
                    Apply(value, valueElement, component, scope);
                    if (setter != null)
                        setter.Invoke(null, new[] { target, value });
                    else if (isCollection)
                        AddContent(current, value, valueElement);
                    else
                        property.SetValue(target, value);
                }
            }
        }

        private static void Register(FrameworkElement scope, string name, object target)
        {
            FrameworkElement element = target as FrameworkElement;
            if (element != null)
                element.Name = name;
            if (scope != null)
                scope.NameScope[name] = target;
        }

        private static void ApplyMarkup(object target, PropertyInfo property, string markup, object component)
        {
            string[] words = markup.Trim('{', '}').Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            FrameworkElement element = target as FrameworkElement;
            if (words[0] == "Binding" && element != null)
                element.Bindings[property.Name] = words.Length > 1 ? words[1].Replace("Path=", "") : "";
            else if (words[0] == "StaticResource" && words.Length > 1)
            {
                // A key missing from both dictionaries, or a value of the wrong type, leaves the
                // property unset without error, where the phone's parser throws. Resources of
                // elements between the target and the page root are not searched.
                FrameworkElement root = component as FrameworkElement;
                object value = null;
                if (root != null && root.Resources.TryGetValue(words[1], out value) && property.PropertyType.IsInstanceOfType(value))
                    property.SetValue(target, value);
                else if (Application.Current != null && Application.Current.Resources.TryGetValue(words[1], out value) && property.PropertyType.IsInstanceOfType(value))
                    property.SetValue(target, value);
            }
        }

        /// <summary>
        /// Content goes by a fixed list of target kinds, checked in this order, where the phone's
        /// parser uses each type's content property. A target matching none of them drops the
        /// content silently.
        /// </summary>
        private static void AddContent(object target, object content, XElement element)
        {
            if (target is IDictionary)
            {
                object key = (string)element.Attribute(X + "Key") ?? (string)element.Attribute(X + "Name");
                ((IDictionary)target)[key ?? ((Style)content).TargetType] = content;
            }
            else if (target is IList)
                ((IList)target).Add(content);
            else if (target is Panel)
                ((Panel)target).Children.Add((UIElement)content);
            else if (target is ItemsControl)
                ((ItemsControl)target).Items.Add(content);
            else if (target is ContentControl)
                ((ContentControl)target).Content = content;
            else if (target is UserControl)
                ((UserControl)target).Content = (UIElement)content;
            else if (target is Popup)
                ((Popup)target).Child = (UIElement)content;
            else if (target is Style)
                ((Style)target).Setters.Add((Setter)content);
        }

        /// <summary>
        /// Converts only to string, object, Type, enums, double, int, bool and Thickness. For any
        /// other type, such as a brush or a Uri, it gives false and the property stays unset, where
        /// the phone's parser would use the type's converter. A FormatException also gives false
        /// rather than an error.
        /// </summary>
        private static bool TryConvert(string text, Type type, XElement element, out object value)
        {
            value = null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (type == typeof(string) || type == typeof(object))
                    value = text;
                else if (type == typeof(Type))
                {
                    string[] parts = text.Split(':');
                    value = ResolveType(parts.Length == 1 ? element.GetDefaultNamespace() + text : element.GetNamespaceOfPrefix(parts[0]) + parts[1]);
                }
                else if (type.IsEnum)
                    value = Enum.Parse(type, text, true);
                else if (type == typeof(double) || type == typeof(int) || type == typeof(bool))
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                else if (type == typeof(Thickness))
                {
                    double[] v = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    value = v.Length == 1 ? new Thickness(v[0], v[0], v[0], v[0]) : v.Length == 2 ? new Thickness(v[0], v[1], v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
                }
            }
            catch (FormatException)
            {
                value = null;
            }
            return value != null;
        }
    }
}
