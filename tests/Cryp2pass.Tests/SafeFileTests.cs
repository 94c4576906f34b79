using System.IO.IsolatedStorage;
using System.Linq;
using Cryp2pass;
using Microsoft.Phone.Shell;
using Xunit;

namespace Cryp2pass.Tests
{
    public class SafeFileTests
    {
        private static void LoadFresh(string passwordHash)
        {
            App.DataIsLoaded = false;
            App.IsReactivating = false;
            App.loadDataFromFile(passwordHash);
        }

        [Fact]
        public void SavedSafeLoadsBackUnderItsHashAndRefusesAnother()
        {
            if (PhoneApplicationService.Current == null)
                new PhoneApplicationService();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string name in store.GetFileNames("Cryp2pass.*"))
                    store.DeleteFile(name);
            string hash = new ShaCrypt().GetHashString("secret");

            LoadFresh(hash);
            App.saveDataToFile(hash);
            App.ViewModel.ListContainer.ClearAll();
            LoadFresh(hash);

            Assert.True(App.PasswordCheck("secret"));
            Assert.Equal(new[] { "Favourites", "accounts" }, App.ViewModel.ListContainer.itemList.Select(l => l.GroupName));
            EntryList accounts = App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_ACCOUNTS];
            Assert.Equal(new[] { "SampleEntry1", "SampleEntry2" }, accounts.SortedItems.Select(e => e.Title));
            Assert.Equal("http://www.anothersample.com", accounts.SortedItems[1].EntryFields.itemList.Single(f => f.FieldName == "Url").FieldValue);
            Assert.Equal(new[] { "Password", "Url" }, accounts.TemplateFields.itemList.Select(f => f.FieldName));
            Assert.Equal(new[] { "SampleEntry2" }, App.ViewModel.FavouritesList.SortedItems.Select(e => e.Title));
            Assert.Equal(11, App.ViewModel.ListContainer.Templates.Count);

            LoadFresh(new ShaCrypt().GetHashString("wrong"));

            Assert.False(App.PasswordCheck("wrong"));
            Assert.False(App.DataIsLoaded);
        }
    }
}
