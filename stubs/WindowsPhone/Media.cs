// Stands in for the phone's System.Windows.Media and .Media.Imaging: brushes, colours and image
// sources hold their values; nothing is drawn.
using System;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color() { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }

    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Only imported by the app; the phone stand-in animates nothing.
    /// </summary>
    public class Storyboard
    {
    }
}
