/*
 * Checks that Cryp2passGroupListBox builds its own template, which holds a ContentPresenter named
 * ContentContainer. It also checks that ApplyTemplate on a C2pGroupListBoxItem added to the box
 * returns false.
 */
using System.Windows.Controls;
using Cryp2passLib;
using Xunit;

namespace Cryp2pass.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Reads the ContentContainer template part after the base template is applied, so the test
        /// can check what type it is.
        /// </summary>
        private class GroupListBoxWithItsParts : Cryp2passGroupListBox
        {
            public object ContentContainer;

            public override void OnApplyTemplate()
            {
                base.OnApplyTemplate();
                // GetTemplateChild gives null when the template has no part of that name, and the
                // IsType check then fails.
                ContentContainer = GetTemplateChild("ContentContainer");
            }
        }

        [Fact]
        public void TheGroupListBoxTakesItsOwnDefaultStyleAndItsItemsKeepTheListBoxItemStyle()
        {
            GroupListBoxWithItsParts list = new GroupListBoxWithItsParts();
            C2pGroupListBoxItem item = new C2pGroupListBoxItem() { Content = "accounts" };
            list.Items.Add(item);

            Assert.True(list.ApplyTemplate());
            Assert.IsType<ContentPresenter>(list.ContentContainer);
            Assert.False(item.ApplyTemplate());
        }
    }
}
