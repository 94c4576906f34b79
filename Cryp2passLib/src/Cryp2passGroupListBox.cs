/*
 * A ListBox subclass with its own default style key that, once its template is applied, fetches
 * the template part named ContentContainer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Cryp2passLib
{
    public class Cryp2passGroupListBox : ListBox
    {
        public Cryp2passGroupListBox()
        {
            // Without this key, WPF would keep applying ListBox's theme style rather than one
            // keyed to this type.
            this.DefaultStyleKey = typeof(Cryp2passGroupListBox);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ContentPresenter contentPresenter = (GetTemplateChild("ContentContainer") as ContentPresenter);
        }

    }

}
