/*
 * Lets the user name a group and edit its entry fields, working through shared App state rather
 * than local data. App.ViewModel.EditEntryFields holds the fields under edit, and
 * App.SelectedGroupIndex and App.SelectedTemplateIndex choose the group being edited and the
 * template to apply. DataToPage fills the screen after Loaded, or when App.DataListChanged fires.
 * Field edits go to FieldEditPage and return through App.SaveFieldEvent to SaveField, which is
 * subscribed just before navigating and unsubscribed when it first runs. Save raises
 * App.NotifySaveGroupEvent with the name, and the page leaves at once when
 * App.IsSaveGroupEventNull() reports true on arrival.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using Microsoft.Phone.Shell;

namespace Cryp2pass
{
	public partial class GroupNewPage : PhoneApplicationPage
	{
		//set by event handler to openfield button click
		EntryField changedTemplateEntryField = null;
		/// <summary>
		/// Kept so TextChanged can enable it.
		/// </summary>
		ApplicationBarIconButton appBarButtonSave = null;
		/// <summary>
		/// Parsed from the "editKind" query value in OnNavigatedTo and read by DataToPage and
		/// save_Click, where only App.GROUP_EDIT changes behaviour; with no query value it keeps
		/// its last value, 0 at first.
		/// </summary>
		int editKindId = 0;

		public GroupNewPage()
		{
			InitializeComponent();

			TiltEffect.TiltableItems.Add(typeof(System.Windows.Controls.ListBoxItem));

			this.Loaded += LoginListLoaded; // set even handler to startup
			// The Save button built here starts disabled and is turned on only by
			// txtGroupName_TextChanged.
			BuildApplicationBar();
		}

		//called by PropertyChangedEvent firing
		private void DataListChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Unsubscribing first makes this a one-shot handler; OnNavigatedTo subscribes it again
			// on each visit.
			App.DataListChanged -= DataListChanged;
			DataToPage();
			this.ApplicationBar.IsVisible = true;
		}

		//Re-open app-bar after user entered the password
		private void ReactivatedEvent(object sender, PropertyChangedEventArgs e)
		{
			this.ApplicationBar.IsVisible = true;
		}

		public void LoginListLoaded(object sender, System.EventArgs e)
		{
			// BeginInvoke queues DataToPage on the UI thread, so it runs after the Loaded handlers
			// have returned.
			this.Dispatcher.BeginInvoke(PageLoaded);
		}

		//setup events and prepare data to screen
		private void PageLoaded()
		{
			DataToPage();
		}

		//copy current data to screen
		private void DataToPage()
		{
			if (App.DataIsLoaded)
			{
				// Edit mode needs a group index inside itemList; for example, index 3 with 2
				// groups skips both the title and the prefill.
				if ((editKindId == App.GROUP_EDIT) && (App.SelectedGroupIndex != -1) &&
					(App.ViewModel.ListContainer != null) && (App.ViewModel.ListContainer.itemList != null) &&
					(App.ViewModel.ListContainer.itemList.Count > App.SelectedGroupIndex))
				{
					PageTitle.Text = "Edit Group";
					// Prefilling only an empty box keeps a name the user already typed when
					// DataToPage runs again after returning from another page.
					if (txtGroupName.Text.Length == 0)
					{
						txtGroupName.Text = App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex].GroupName;
					}
				}
				// A template picked on TemplatesPage arrives as App.SelectedTemplateIndex; its
				// fields replace EditEntryFields, and the index is reset even when out of range (7
				// with 5 templates copies nothing), so later runs don't overwrite the user's field
				// edits.
				if ((App.ViewModel.ListContainer != null) && (App.SelectedTemplateIndex > -1))
				{
					if (App.ViewModel.ListContainer.Templates.Count > App.SelectedTemplateIndex)
					{
						App.ViewModel.EditEntryFields.assign(App.ViewModel.ListContainer.Templates.SortedItems[App.SelectedTemplateIndex].TemplateFields);
					}
					App.SelectedTemplateIndex = -1;
				}
				// Clearing ItemsSource first makes the ListBox re-read itemList even when it is
				// the same object as before.
				EntryFieldsListBox.ItemsSource = null;
				EntryFieldsListBox.ItemsSource = App.ViewModel.EditEntryFields.itemList;
			}
		}

		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			//restore view
			base.OnNavigatedTo(e);

			// set changed event pointers
			App.DataListChanged += DataListChanged;
			// Lets the app bar, hidden below while the login popup is open, reappear after login.
			App.ReactivatedEvent += ReactivatedEvent;
			// Back from the field page, saved or cancelled: a field edit now ends, so a page left
			// later takes no field that another page edits.
			App.SaveFieldEvent -= SaveField;

			// only hide appbar if navigation is not initiated by code
			if (!e.IsNavigationInitiator || App.loginPopup.IsOpen)
				this.ApplicationBar.IsVisible = false;

			string editKindString = "";
			if (NavigationContext.QueryString.TryGetValue("editKind", out editKindString))
			{
				// int.Parse throws on a non-numeric value.
				editKindId = int.Parse(editKindString);
			}

			// With nothing subscribed to receive the saved group, the page is useless, so it goes
			// back, or to the panorama page when there is no back entry.
			if (App.IsSaveGroupEventNull())
			{
				if (NavigationService.CanGoBack)
				{
					NavigationService.GoBack();
				}
				else
				{
					NavigationService.Navigate(new System.Uri("/PanoramaListPage.xaml", System.UriKind.Relative));
				}
			}
		}

		//save current screen info to restore next time
		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
			base.OnNavigatedFrom(e);
			App.ReactivatedEvent -= ReactivatedEvent;
			App.DataListChanged -= DataListChanged;
			// Keeps the shared selection indices in page state so they can be restored later.
			State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
			State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
		}


		private void cancel_Click(object sender, System.EventArgs e)
		{
			if (NavigationService.CanGoBack)
			{
				NavigationService.GoBack();
			}
			else
			{
				NavigationService.Navigate(new System.Uri("/PanoramaListPage.xaml", System.UriKind.Relative));
			}
		}

		private void save_Click(object sender, System.EventArgs e)
		{
			// An empty name saves and notifies nothing, yet the page still leaves as if cancelled.
			if (txtGroupName.Text.Length > 0)
			{
				if (editKindId == App.GROUP_EDIT && (App.SelectedGroupIndex != -1) &&
					(App.ViewModel.ListContainer != null) && (App.ViewModel.ListContainer.itemList != null) &&
					(App.ViewModel.ListContainer.itemList.Count > App.SelectedGroupIndex))
				{
					// In edit mode the group is renamed in place, and a chosen template's fields
					// are copied into both the group and that template.
					App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex].GroupName = txtGroupName.Text;
					if (App.SelectedTemplateIndex != -1)
					{
						App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex].TemplateFields.assign(App.ViewModel.EditEntryFields);
						App.ViewModel.ListContainer.Templates[App.SelectedTemplateIndex].TemplateFields.assign(App.ViewModel.EditEntryFields);
					}
				}
				// Raised for new and edited groups alike; the subscriber decides what to do with
				// the name.
				App.NotifySaveGroupEvent(txtGroupName.Text);
			}
			if (NavigationService.CanGoBack)
			{
				NavigationService.GoBack();
			}
			else
			{
				NavigationService.Navigate(new System.Uri("/PanoramaListPage.xaml", System.UriKind.Relative));
			}
		}

		private void selectTemplate_Click(object sender, System.EventArgs e)
		{
			// In select mode TemplatesPage goes back with App.SelectedTemplateIndex set, which
			// DataToPage applies on return.
			NavigationService.Navigate(new Uri("/TemplatesPage.xaml?viewType=" + App.TEMPLATE_SELECT, UriKind.Relative));
		}

		private void FieldListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			App.SelectedFieldIndex = EntryFieldsListBox.SelectedIndex;
			// -1 means the selection was cleared, so nothing opens; otherwise the tapped field
			// object is kept so SaveField can change it in place.
			if (App.SelectedFieldIndex != -1)
			{
				changedTemplateEntryField = App.ViewModel.EditEntryFields.itemList[App.SelectedFieldIndex];

				// prepare the event handler
				App.SaveFieldEvent -= SaveField;
				// Removing before adding keeps a single subscription when the user opens fields
				// repeatedly.
				App.SaveFieldEvent += SaveField;
				NavigationService.Navigate(new Uri("/FieldEditPage.xaml?editKind=" + App.FIELD_EDIT, UriKind.Relative));
			}
		}

		//Start field page to enter new field data
		private void addField_Click(object sender, RoutedEventArgs e)
		{
			// This object only marks the edit as new: SaveField sees efekNew and adds a fresh
			// field instead of changing this one.
			changedTemplateEntryField = new EntryField();
			changedTemplateEntryField.EditKind = Cryp2pass.EntryField.EntryFieldEditKindEnum.efekNew;

			// prepare the event handler
			App.SaveFieldEvent -= SaveField;
			App.SaveFieldEvent += SaveField;
			NavigationService.Navigate(new Uri("/FieldEditPage.xaml?editKind=" + App.FIELD_NEW, UriKind.Relative));
		}

		//this is the event handler called from the field edit page
		//actualize changes in other fields
		private void SaveField(object sender, FieldChangedEventArgs e)
		{
			// One-shot: removed before any work, so one save from the field page is applied once.
			App.SaveFieldEvent -= SaveField;
			
			if (changedTemplateEntryField.EditKind == EntryField.EntryFieldEditKindEnum.efekNew)
			{
				// A new field is built from the event values and added, then BuildItemList
				// rebuilds itemList so the list includes it.
				EntryField entryField = new EntryField();
				entryField.FieldName = e.FieldName;
				entryField.FieldValue = e.FieldValue;
				entryField.IsPasswordGenField = e.IsPasswordGenField;
				entryField.HideValue = e.HideFieldValue;
				App.ViewModel.EditEntryFields.AddEntryField(entryField);

				App.ViewModel.EditEntryFields.BuildItemList();
			}
			else
			{
				// The edited object is the one taken from itemList, so changing it updates the
				// list entry directly.
				changedTemplateEntryField.FieldName = e.FieldName;
				changedTemplateEntryField.FieldValue = e.FieldValue;
				changedTemplateEntryField.IsPasswordGenField = e.IsPasswordGenField;
				changedTemplateEntryField.HideValue = e.HideFieldValue;
			}
		}

		private void deleteField_Click(object sender, RoutedEventArgs e)
		{
			// The tapped row's EntryField comes from the button's DataContext; anything else gives
			// null and nothing happens.
			var field = (sender as FrameworkElement).DataContext as EntryField;
			if (field != null)
			{
				MessageBoxResult result = MessageBox.Show("Do you really want to delete " + field.FieldName + "?",
															"Delete Field",
															MessageBoxButton.OKCancel);
				if (result != MessageBoxResult.OK)
				{
					return;
				}

				App.ViewModel.EditEntryFields.RemoveEntryField(field);

				// Rebinds as in DataToPage so the removed field disappears from the list.
				EntryFieldsListBox.ItemsSource = null;
				EntryFieldsListBox.ItemsSource = App.ViewModel.EditEntryFields.itemList;
			}
		}

		private void BuildApplicationBar()
		{
			//Create the ApplicationBar for this page only as it does not exist in the xaml markup 
			this.ApplicationBar = new ApplicationBar();
			// Built even while the login popup is open, hidden until the login shows it.
			this.ApplicationBar.IsVisible = !App.loginPopup.IsOpen;
			this.ApplicationBar.IsMenuEnabled = true;

			appBarButtonSave = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.save.rest.png", UriKind.Relative));
			// Enabled only once the name is non-empty, which keeps save_Click from being reached
			// with an empty name through this button.
			appBarButtonSave.IsEnabled = false;
			appBarButtonSave.Text = "Save";
			appBarButtonSave.Click += save_Click;
			this.ApplicationBar.Buttons.Add(appBarButtonSave);

			ApplicationBarIconButton appBarButtonCancel = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.cancel.rest.png", UriKind.Relative));
			appBarButtonCancel.Text = "Cancel";
			appBarButtonCancel.Click += cancel_Click;
			this.ApplicationBar.Buttons.Add(appBarButtonCancel);

			ApplicationBarMenuItem appBarMenuItemSelectTemplate = new ApplicationBarMenuItem("Select Template");
			appBarMenuItemSelectTemplate.Click += selectTemplate_Click;
			this.ApplicationBar.MenuItems.Add(appBarMenuItemSelectTemplate);
		}

		private void txtGroupName_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (appBarButtonSave != null)
			{
				// The null check covers TextChanged raised before the constructor has reached
				// BuildApplicationBar.
				appBarButtonSave.IsEnabled = txtGroupName.Text.Length > 0;
			}
		}
	}
}
