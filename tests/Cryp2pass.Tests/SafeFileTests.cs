/*
 * Checks that the safe file survives a save and reload under the same password hash, and that
 * loading under another hash leaves nothing loaded. Each test first empties the isolated store,
 * then works only through App's static load and save methods and the shared App.ViewModel. A
 * second test saves under one culture and reads under another. It then rewrites the stored date
 * inside the encrypted file, to check how a date the reader cannot parse is handled.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using Cryp2pass;
using Microsoft.Phone.Shell;
using Xunit;

namespace Cryp2pass.Tests
{
    public class SafeFileTests
    {
        /// <summary>
        /// A store without a safe; returns the hash of the password "secret".
        /// </summary>
        private static string EmptyStore()
        {
            if (PhoneApplicationService.Current == null)
                new PhoneApplicationService();
            // Deletes every file matching Cryp2pass.* so each test starts without a saved safe,
            // whatever an earlier test left behind.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string name in store.GetFileNames("Cryp2pass.*"))
                    store.DeleteFile(name);
            return new ShaCrypt().GetHashString("secret");
        }

        private static void LoadFresh(string passwordHash)
        {
            // Both flags are reset before each load so that state from an earlier load in the same
            // process does not carry over into this one.
            App.DataIsLoaded = false;
            App.IsReactivating = false;
            App.loadDataFromFile(passwordHash);
        }

        [Fact]
        public void SavedSafeLoadsBackUnderItsHashAndRefusesAnother()
        {
            string hash = EmptyStore();

            // With no file in the store, this load gives the sample safe that the assertions below
            // expect back after the round trip.
            LoadFresh(hash);
            App.saveDataToFile(hash);
            // Clearing the in-memory lists means the checks below can pass only if the second load
            // rebuilt them from the saved file.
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

            // The hash of another password must not open the file, so DataIsLoaded stays false
            // after this load.
            LoadFresh(new ShaCrypt().GetHashString("wrong"));

            Assert.False(App.PasswordCheck("wrong"));
            Assert.False(App.DataIsLoaded);
        }

        [Fact]
        public void DatesReadInAnotherRegionAndAnUnreadableDateLeavesOneFavouritesList()
        {
            string hash = EmptyStore();
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The safe is written under a German culture and read back under a US culture, and
                // the creation date must come back as the same day.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                LoadFresh(hash);
                App.saveDataToFile(hash);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                LoadFresh(hash);

                Assert.Equal(new DateTime(2011, 3, 22), App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_ACCOUNTS].SortedItems[0].CreationDate);

                // A safe saved before in a day-first region, read here.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    byte[] file;
                    using (Stream stream = store.OpenFile("Cryp2pass.dat", FileMode.Open))
                        file = new BinaryReader(stream).ReadBytes((int)stream.Length);
                    AesCrypt crypt = new AesCrypt();
                    // The first twelve bytes are kept as they are and only the rest is decrypted.
                    // Latin1 maps each byte to one char and back, so the text survives the round
                    // trip unchanged apart from the Replace below.
                    string plain = Encoding.Latin1.GetString(crypt.DecryptStream(new MemoryStream(file.Skip(12).ToArray()), hash).ToArray());
                    // Rewrites the stored date in the dotted, day-first form and encrypts it again
                    // under the same hash, so the file still opens.
                    byte[] old = crypt.EncryptStream(new MemoryStream(Encoding.Latin1.GetBytes(plain.Replace("2011-03-22", "22.03.2011"))), hash).ToArray();
                    using (Stream stream = store.OpenFile("Cryp2pass.dat", FileMode.Create))
                        stream.Write(file.Take(12).Concat(old).ToArray());
                }
                LoadFresh(hash);

                // After the unreadable date, there are still exactly two groups, but the first one
                // is named favorites rather than Favourites.
                Assert.Equal(new[] { "favorites", "accounts" }, App.ViewModel.ListContainer.itemList.Select(l => l.GroupName));
                Assert.Equal(new[] { "Password", "Url" }, App.ViewModel.ListContainer.itemList[1].TemplateFields.itemList.Select(f => f.FieldName));
            }
            finally
            {
                // Restores the culture so later tests on this thread do not run under the US
                // culture.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
