/*
 * A ListBoxItem subclass that adds no members or behavior beyond its base class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Cryp2passLib
{
    public class C2pGroupListBoxItem : ListBoxItem
    {
        public C2pGroupListBoxItem()
        {
        }
    }
}
