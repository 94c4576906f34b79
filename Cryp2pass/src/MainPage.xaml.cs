/*
 * Fills the main list by grouping the entries of App.ViewModel.AllEntriesList.itemList by their
 * OrderValue. The groups are sorted by that key in ascending order, and each is wrapped as a
 * Group<Entry> for AllEntries. The LINQ query is deferred, so it runs when the list enumerates it.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using System.Windows.Input;




using System.Linq;

using System.Net.NetworkInformation;
using System.Windows.Media.Animation;

using System.Windows.Resources;
using System.IO.IsolatedStorage;

namespace Cryp2pass
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
            var SortedEntries =
            from entry in App.ViewModel.AllEntriesList.itemList
            group entry by entry.OrderValue into c
            orderby c.Key
            select new Group<Entry>(c.Key, c);
            AllEntries.ItemsSource = SortedEntries;
        }

    }
}
