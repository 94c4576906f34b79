// Stands in for phone namespaces that the app imports: one empty type each, and the value
// converter interface of System.Windows.Data.
using System;
using System.Globalization;

namespace System.Windows.Ink
{
    public class Stroke { }
}

namespace System.Windows.Documents
{
    public class TextElement { }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo { }
}

namespace System.Device.Location
{
    public class GeoCoordinate { }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public class DeviceNetworkInformation { }
}

namespace Microsoft.Phone.Info
{
    public class DeviceStatus { }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
