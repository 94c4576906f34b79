/*
 * Edits a template's name and field list. It either starts a new template or copies the entry at
 * App.SelectedTemplateIndex in the view model's edit template list, chosen by the editKind query
 * parameter. The fields live in the view model's shared EditEntryFields. Picking or adding a field
 * records it, subscribes SaveField to App's save-field event and opens the field page, whose event
 * later writes the values back. Saving puts the name and fields into the template, adds it to or
 * overwrites it in the edit list, copies that list into the container's templates and writes the
 * data file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Device.Location;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Tasks;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Cryp2pass
{
    public partial class TemplateEditPage : PhoneApplicationPage
    {
        /// <summary>
        /// Mirror of the name box, kept by the TextChanged handler; SaveField writes it back into
        /// both the template and the box.
        /// </summary>
        private string templateName = "";

        /// <summary>
        /// The field sent to the field page; its EditKind tells SaveField whether to append a new
        /// field or overwrite this one in place.
        /// </summary>
        private EntryField changedTemplateEntryField = null;

        /// <summary>
        /// Set from the editKind query parameter and compared with App.TEMPLATE_NEW and
        /// App.TEMPLATE_EDIT; reset to App.TEMPLATE_NONE on leaving.
        /// </summary>
        private int editKindId;

        /// <summary>
        /// Working template; it stays null until DataToPage builds it, and once built it is kept,
        /// so a return from the field page does not rebuild it.
        /// </summary>
        private Template template = null;

        // Constructor
        public TemplateEditPage()
        {
            InitializeComponent();

            TiltEffect.TiltableItems.Add(typeof(ListBoxItem));

            // Subscribed once here; the handler removes itself after the first change, and
            // OnNavigatedFrom removes it too.
            App.DataListChanged += new PropertyChangedEventHandler(DataListChanged);

            Loaded += new RoutedEventHandler(LoginListLoaded);
        }

        private void DataListChanged(object sender, PropertyChangedEventArgs e)
        {
            App.DataListChanged -= new PropertyChangedEventHandler(DataListChanged);
            DataToPage();
        }

        public void LoginListLoaded(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(PageLoaded);
        }

        private void PageLoaded()
        {
            DataToPage();
        }

        /// <summary>
        /// Kept so the TextChanged handler can enable or disable it; it is null until
        /// BuildApplicationBar runs.
        /// </summary>
        private Microsoft.Phone.Shell.ApplicationBarIconButton appBarButtonSave = null;

        private void DataToPage()
        {
            if (App.DataIsLoaded == true)
            {
                if (template == null)
                {
                    // A new template needs both TEMPLATE_NEW and index -1; clearing the shared
                    // fields drops any fields left from an earlier edit.
                    if (editKindId == App.TEMPLATE_NEW && App.SelectedTemplateIndex == -1)
                    {
                        template = new Template();
                        template.ImageUri = new Uri("ListboxImageInet.png", UriKind.Relative);

                        if (App.ViewModel.EditEntryFields != null)
                            App.ViewModel.EditEntryFields.ClearFields();
                    }
                    else if (editKindId == App.TEMPLATE_EDIT && App.ViewModel.EditTemplateList != null && App.ViewModel.EditTemplateList.SortedItems != null && App.ViewModel.EditTemplateList.SortedItems.Count > App.SelectedTemplateIndex && App.SelectedTemplateIndex >= 0)
                    {
                        // Editing works on a separate Template filled by assign from the selected
                        // sorted item, after the index is checked against SortedItems.Count;
                        // save_Click assigns it back.
                        template = new Template();
                        template.assign(App.ViewModel.EditTemplateList.SortedItems[App.SelectedTemplateIndex]);
                    }
                }

                // If neither case matched, such as an edit index out of range, the controls stay
                // unfilled but the bar is still built.
                if (template != null)
                {
                    txtTemplateName.Text = template.TemplateName;
                    templateImage.Source = new BitmapImage(template.ImageUri);
                    EntryFieldsListBox.ItemsSource = App.ViewModel.EditEntryFields;
                }

                BuildApplicationBar();
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Back from the field page, saved or cancelled: a field edit now ends, so a page left
            // later takes no field that another page edits.
            App.SaveFieldEvent -= SaveField;

            string editKindParameter;

            if (NavigationContext.QueryString.TryGetValue("editKind", out editKindParameter))
            {
                // int.Parse throws on a non-numeric value; without the parameter, editKindId keeps
                // its earlier value.
                editKindId = int.Parse(editKindParameter);
            }

            // Without loaded data the page cannot build a template, so it leaves: back if
            // possible, else to the panorama list.
            if (App.DataIsLoaded == false)
            {
                //data is not loaded -> not correctly navigated to this point
                if (NavigationService.CanGoBack == true)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    NavigationService.Navigate(new Uri("/PanoramaListPage.xaml", UriKind.Relative));
                }
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // The constructor's subscription waits for the first load only; a left page takes no
            // later data change.
            App.DataListChanged -= new PropertyChangedEventHandler(DataListChanged);

            // Reset on every departure; OnNavigatedTo sets it again from the query string.
            editKindId = App.TEMPLATE_NONE;

            State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
            // Unlike GroupSelectPage, this page also keeps the template index in State.
            State[App.SelectedTemplateIndexKey] = App.SelectedTemplateIndex;
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack == true)
            {
                NavigationService.GoBack();
                return;
            }
            NavigationService.Navigate(new Uri("/TemplatesPage.xaml", UriKind.Relative));
        }

        private void save_Click(object sender, EventArgs e)
        {
            // With an empty name or no template, nothing is saved and the page simply leaves, the
            // same as cancel.
            if (txtTemplateName.Text.Length > 0 && template != null)
            {
                template.TemplateName = txtTemplateName.Text;
                template.TemplateFields.assign(App.ViewModel.EditEntryFields);
                // -1 appends the template as new; any other index overwrites the sorted item at
                // that index.
                if (App.SelectedTemplateIndex == -1)
                {
                    App.ViewModel.EditTemplateList.AddTemplate(template);
                }
                else
                {
                    App.ViewModel.EditTemplateList.SortedItems[App.SelectedTemplateIndex].assign(template);
                }
                // The whole edit list is copied into the container's templates before the file is
                // written, so the change is saved to the file.
                App.ViewModel.ListContainer.Templates.assign(App.ViewModel.EditTemplateList);
                App.saveDataToFile(App.DatabasePasswordHash);
            }
            
            if (NavigationService.CanGoBack == true)
            {
                NavigationService.GoBack();
                return;
            }
            NavigationService.Navigate(new Uri("/TemplatesPage.xaml", UriKind.Relative));
        }

        private void FieldListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection gives -1, and no navigation follows.
            App.SelectedFieldIndex = EntryFieldsListBox.SelectedIndex;

            if (App.SelectedFieldIndex != -1)
            {
                changedTemplateEntryField = App.ViewModel.EditEntryFields.itemList[App.SelectedFieldIndex];
                //Register event
                App.SaveFieldEvent -= SaveField;
                App.SaveFieldEvent += new FieldChangedEventHandler(SaveField);
                NavigationService.Navigate(new Uri("/FieldEditPage.xaml?editKind=" + App.FIELD_EDIT, UriKind.Relative));
            }
        }

        private void addField_Click(object sender, RoutedEventArgs e)
        {
            // This field only carries the efekNew kind; SaveField builds a separate field from the
            // event values.
            changedTemplateEntryField = new EntryField();
            changedTemplateEntryField.EditKind = EntryField.EntryFieldEditKindEnum.efekNew;

            App.SaveFieldEvent -= SaveField;
            App.SaveFieldEvent += new FieldChangedEventHandler(SaveField);

            NavigationService.Navigate(new Uri("/FieldEditPage.xaml?editKind=" + App.FIELD_NEW, UriKind.Relative));
        }

        private void SaveField(Object sender, FieldChangedEventArgs e)
        {
            // Called by App's save-field event when the field page saves; a new field is appended,
            // and an existing one is changed in place.
            if (changedTemplateEntryField.EditKind == EntryField.EntryFieldEditKindEnum.efekNew)
            {
                EntryField eField = new EntryField();
                eField.FieldName = e.FieldName;
                eField.FieldValue = e.FieldValue;
                eField.IsPasswordGenField = e.IsPasswordGenField;
                eField.HideValue = e.HideFieldValue;
                App.ViewModel.EditEntryFields.AddEntryField(eField);
                App.ViewModel.EditEntryFields.BuildItemList();
            }
            else
            {
                // changedTemplateEntryField is the object taken from EditEntryFields.itemList, so
                // the list entry itself changes.
                changedTemplateEntryField.FieldName = e.FieldName;
                changedTemplateEntryField.FieldValue = e.FieldValue;
                changedTemplateEntryField.IsPasswordGenField = e.IsPasswordGenField;
                changedTemplateEntryField.HideValue = e.HideFieldValue;
            }

            // Both branches then refresh the template's name and fields from the current page
            // state.
            template.TemplateName = templateName;
            template.TemplateFields.assign(App.ViewModel.EditEntryFields);
            txtTemplateName.Text = templateName;

            //remove save event
            App.SaveFieldEvent -= SaveField;
        }

        private void deleteField_Click(object sender, RoutedEventArgs e)
        {
            // The delete button's DataContext is the row's field; any other context is ignored.
            EntryField eField = (sender as FrameworkElement).DataContext as EntryField;
            if (eField != null)
            {
                MessageBoxResult resDelete = MessageBox.Show("Do you really want to delete " + eField.FieldName + "?", "Delete Field", MessageBoxButton.OKCancel);
                if (resDelete == MessageBoxResult.OK)
                {
                    App.ViewModel.EditEntryFields.RemoveEntryField(eField);
                }
            }
        }

        // Build the ApplicationBar
        private void BuildApplicationBar()
        {
            // With the login popup open, no bar is built and appBarButtonSave keeps its earlier
            // value.
            if (App.loginPopup.IsOpen == true)
            {
                return;
            }
            else
            {
                ApplicationBar = new ApplicationBar();

                ApplicationBar.IsVisible = true;
                ApplicationBar.IsMenuEnabled = true;

                appBarButtonSave = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.save.rest.png", UriKind.Relative));
                // Starts disabled when the name is empty; the TextChanged handler keeps it in step
                // afterwards.
                appBarButtonSave.IsEnabled = txtTemplateName.Text.Length > 0;
                appBarButtonSave.Text = "Set";
                appBarButtonSave.Click += new EventHandler(save_Click);
                ApplicationBar.Buttons.Add(appBarButtonSave);

                ApplicationBarIconButton appBarButtonCancel = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.cancel.rest.png", UriKind.Relative));
                appBarButtonCancel.Text = "Cancel";
                appBarButtonCancel.Click += new EventHandler(cancel_Click);
                ApplicationBar.Buttons.Add(appBarButtonCancel);
            }
        }

        /// <summary>
        /// Keeps templateName and the save button in step with the name box; the button is null
        /// before the first bar is built.
        /// </summary>
        private void txtGroupName_TextChanged(object sender, TextChangedEventArgs e)
        {
            templateName = txtTemplateName.Text;

            if (appBarButtonSave != null)
            {
                appBarButtonSave.IsEnabled = txtTemplateName.Text.Length > 0;
            }
        }
    }
}
