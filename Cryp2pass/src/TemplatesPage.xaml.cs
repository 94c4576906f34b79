/*
 * Shows the templates for editing and deleting, or, when opened with viewType App.TEMPLATE_SELECT,
 * for choosing one for the calling page. The list shown is the working copy
 * App.ViewModel.EditTemplateList, copied from ListContainer.Templates by DataToPage; stored
 * templates change only when that copy is assigned back and App.saveDataToFile runs, as in
 * save_Click and deleteItem. The choice travels through App.SelectedTemplateIndex, cleared on
 * arrival: in select mode the page just goes back, otherwise the template's fields go to
 * EditEntryFields and TemplateEditPage opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Threading;
using Microsoft.Phone.Controls.Primitives;

namespace Cryp2pass
{
	public partial class TemplatesPage : PhoneApplicationPage
	{
		/// <summary>
		/// Set when the stored list exists but is empty; while set, the next DataToPage copies into
		/// the working list and clears it.
		/// </summary>
		private bool DbDataIsNotLoaded = false;
		/// <summary>
		/// Parsed from the "viewType" query value and compared with App.TEMPLATE_SELECT; with no
		/// value it keeps its last value.
		/// </summary>
		private int viewTypeId;

		public TemplatesPage()
		{
			InitializeComponent();

			TiltEffect.TiltableItems.Add(typeof(System.Windows.Controls.ListBoxItem));

			//set event handler for DataListChanged notification
			App.DataListChanged += DataListChanged;
			this.Loaded += LoginListLoaded; // set even handler to startup
		}

		//called by PropertyChangedEvent firing
		private void DataListChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// One-shot: the constructor subscribes it once, and it unsubscribes before refreshing.
			App.DataListChanged -= DataListChanged;
			DataToPage();
		}

		public void LoginListLoaded(object sender, System.EventArgs e)
		{
			// Queued on the UI thread so DataToPage runs after the Loaded handlers finish.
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
				if (App.ViewModel.ListContainer.Templates != null || this.DbDataIsNotLoaded)
				{
					this.DbDataIsNotLoaded = false;
					// Each run copies the stored templates again, so unsaved changes to the
					// working list are dropped whenever the page reloads.
					App.ViewModel.EditTemplateList.assign(App.ViewModel.ListContainer.Templates);
				}

				// Binding SortedItems makes the ListBox's SelectedIndex line up with SortedItems
				// indices used below.
				TemplatesListBox.ItemsSource = App.ViewModel.EditTemplateList.SortedItems;
				if ((App.ViewModel.ListContainer.Templates != null) && (App.ViewModel.ListContainer.Templates.Count == 0))
				{
					this.DbDataIsNotLoaded = true;
				}

				// The app bar is rebuilt on each run, replacing the previous one.
				BuildApplicationBar();
			}
		}

		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			//restore view
			base.OnNavigatedTo(e);
			// Cleared on arrival so a leftover index from an earlier visit is not taken as this
			// visit's choice.
			App.SelectedTemplateIndex = -1;

			string viewTypeString = "";
			if (NavigationContext.QueryString.TryGetValue("viewType", out viewTypeString))
			{
				viewTypeId = int.Parse(viewTypeString);
			}
		}

		//save current screen info to restore next time
		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
			base.OnNavigatedFrom(e);
			// The constructor's subscription waits for the first load only; a left page takes no
			// later data change.
			App.DataListChanged -= DataListChanged;
			State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
			State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
		}

		private void deleteTemplate_Click(object sender, RoutedEventArgs e)
		{
			var template = (sender as FrameworkElement).DataContext as Template;
			if (template != null)
			{
				MessageBoxResult result = MessageBox.Show("Do you really want to delete " + template.TemplateName + "?",
															"Delete Template",
															MessageBoxButton.OKCancel);
				if (result != MessageBoxResult.OK)
				{
					return;
				}

				// Only the working copy changes here; the stored list follows when save_Click
				// runs.
				App.ViewModel.EditTemplateList.RemoveTemplate(template);
			}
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

			App.ViewModel.ListContainer.Templates.assign(App.ViewModel.EditTemplateList);
			// Writes everything to the data file, passing App.DatabasePasswordHash.
			App.saveDataToFile(App.DatabasePasswordHash);

			if (NavigationService.CanGoBack)
			{
				NavigationService.GoBack();
			}
			else
			{
				NavigationService.Navigate(new System.Uri("/PanoramaListPage.xaml", System.UriKind.Relative));
			}
		}

		private void addTemplate_Click(object sender, RoutedEventArgs e)
		{
			// -1 tells the edit page no existing template is selected.
			App.SelectedTemplateIndex = -1;
			NavigationService.Navigate(new Uri("/TemplateEditPage.xaml?editKind=" + App.TEMPLATE_NEW, UriKind.Relative));
		}

		private void TemplateListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			App.SelectedTemplateIndex = TemplatesListBox.SelectedIndex;
			if (App.SelectedTemplateIndex != -1)
			{
				// In select mode the index stays in App.SelectedTemplateIndex for the caller; if
				// there is no back entry, nothing happens.
				if (viewTypeId == App.TEMPLATE_SELECT)
				{
					if (NavigationService.CanGoBack)
					{
						NavigationService.GoBack();
					}
				}
				else
				{
					Template template = App.ViewModel.EditTemplateList.SortedItems[App.SelectedTemplateIndex];
					App.ViewModel.EditEntryFields.assign(template.TemplateFields);

					NavigationService.Navigate(new Uri("/TemplateEditPage.xaml?editKind=" + App.TEMPLATE_EDIT, UriKind.Relative));
				}
			}
		}

		private void itemEdit_Click(object sender, RoutedEventArgs e)
		{
			var template = (sender as FrameworkElement).DataContext as Template;
			if (template != null)
			{
				// IndexOf maps the tapped template to its sorted position, -1 when it isn't in
				// SortedItems.
				App.SelectedTemplateIndex = App.ViewModel.EditTemplateList.SortedItems.IndexOf(template);
				if (App.SelectedTemplateIndex != -1)
				{
					Template tempTemplate = App.ViewModel.EditTemplateList.SortedItems[App.SelectedTemplateIndex];
					App.ViewModel.EditEntryFields.assign(tempTemplate.TemplateFields);

					NavigationService.Navigate(new Uri("/TemplateEditPage.xaml?editKind=" + App.TEMPLATE_EDIT, UriKind.Relative));
				}
			}
		}

		private void itemDelete_Click(object sender, RoutedEventArgs e)
		{
			var template = (sender as FrameworkElement).DataContext as Template;
			if (template != null)
			{
				App.SelectedTemplateIndex = App.ViewModel.EditTemplateList.SortedItems.IndexOf(template);
				// Deferred so the confirmation dialog shows after the click handling has finished;
				// deleteItem reads the index set above.
				Dispatcher.BeginInvoke(deleteItem);
			}
		}

		private void deleteItem()
		{
			// A negative index, for example when IndexOf found nothing, shows an error instead.
			if (App.SelectedTemplateIndex >= 0)
			{
				Template template = App.ViewModel.EditTemplateList.SortedItems[App.SelectedTemplateIndex];

				MessageBoxResult result = MessageBox.Show("Do you really want to delete " + template.TemplateName + "?",
															"Delete Template",
															MessageBoxButton.OKCancel);

				if (result != MessageBoxResult.OK)
				{
					// A cancel returns before the two indices below are reset.
					return;
				}

				App.ViewModel.EditTemplateList.RemoveTemplate(template);
				// The removal is copied to the stored list and written to the file at once, unlike
				// deleteTemplate_Click.
				App.ViewModel.ListContainer.Templates.assign(App.ViewModel.EditTemplateList);

				App.saveDataToFile(App.DatabasePasswordHash);

				// PageLoaded copies the stored list back into the working list and rebinds, so the
				// removed template disappears.
				Dispatcher.BeginInvoke(PageLoaded);
			}
			else
			{
				MessageBox.Show("ERROR: Template not found.");
			}
			App.SelectedEntryIndex = -1;
			// The deleted template's index is no choice for the page that opened this one.
			App.SelectedTemplateIndex = -1;
		}

		private void close_Click(object sender, System.EventArgs e)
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

		private void BuildApplicationBar()
		{
			// ignore if hidden
			if (App.loginPopup.IsOpen)
				return;
			
			//Create the ApplicationBar for this page only as it does not exist in the xaml markup 
			this.ApplicationBar = new ApplicationBar();
			this.ApplicationBar.IsVisible = true;
			this.ApplicationBar.IsMenuEnabled = true;

			// The bar holds one Close button, which leaves like cancel_Click: back if possible,
			// else to the panorama page.
			ApplicationBarIconButton appBarCloseButton = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.close.rest.png", UriKind.Relative));
			appBarCloseButton.Text = "Close";
			appBarCloseButton.Click += close_Click;
			this.ApplicationBar.Buttons.Add(appBarCloseButton);
		}
	}
}
