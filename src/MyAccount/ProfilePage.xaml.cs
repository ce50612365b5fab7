/*
 * Shows the signed-in customer's profile and lets them view and replace their picture. The
 * constructor reads the name, API key and customer id from Application.Current.Properties.
 * OnAppearing makes sure a local SQLite table for profile images exists, loads this customer's
 * stored picture, listens for "ImageSelected" messages and fetches the profile details through
 * IMyAccountBusiness to fill the list. A picture arriving by message, or from App.CroppedImage via
 * Refresh, is shown at once and passed to SaveImageInBytes, which replaces the customer's stored
 * row. _imageBytes holds the latest bytes for the full-size popup, and OnDisappearing removes the
 * message subscription.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Newtonsoft.Json;
using System.Net.Http;
using BaseXamarinApp.Common;

namespace BaseXamarinApp.Views.MyAccount
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfilePage : ContentPage
	{
		private readonly IMyAccountBusiness _myAccountBusiness;
		List<CustomerModel> _myProfileModelList;
		CustomerModel _myProfileModel;
		public string _username;
		public string _apiKey;
		public string _customerId;
		private byte[] _imageBytes;
		private bool _imageupdated;
		SQLiteAsyncConnection _connection;
		private ImageSource _imageSource;
		private IMedia _mediaPicker;

		public ProfilePage(IMyAccountBusiness myAccountBusiness)
		{
			_myAccountBusiness = myAccountBusiness;
			// The Properties indexer throws if a key is absent, so all three of these keys must be
			// set before this page is constructed.
			_username = Application.Current.Properties["CustomerName"].ToString();
			_apiKey = Application.Current.Properties["apiKey"].ToString();
			_customerId = Application.Current.Properties["customerId"].ToString();
			InitializeComponent();
			profilelistview.ItemTemplate = new DataTemplate(new ProfileDetailsTemplate(this).LoadDataTemplate);
			_connection = DependencyService.Get<ISQLiteDB>().GetConnection();
			// The background image is optional, so it is guarded with ContainsKey, unlike the
			// three keys above.
			if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
			{
				bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
			}
		}

		protected async override void OnAppearing()
		{
			try
			{
				// The sqlite_master lookup returns 0 when the table is missing, so the table is
				// created only on the first appearance.
				if (await _connection.ExecuteScalarAsync<int>("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='ProfileImageModel';") == 0)
				{
					await _connection.CreateTableAsync<ProfileImageModel>();
				}
				// GetImage is async void and not awaited, so the stored picture loads alongside
				// the profile fetch below.
				GetImage();
				//get image from my profile page
				MessagingCenter.Unsubscribe<byte[]>(this, "ImageSelected");
				MessagingCenter.Subscribe<byte[]>(this, "ImageSelected", (args) =>
				{
					// The message can arrive off the UI thread, so the Image control is updated on
					// the main thread.
					Device.BeginInvokeOnMainThread(() =>
					{
						// Two separate streams wrap the same bytes: one feeds the image source,
						// and the other is consumed by CopyTo in SaveImageInBytes.
						userImage.Source = ImageSource.FromStream(() => new MemoryStream(args));
						_imageupdated = true;
						SaveImageInBytes(new MemoryStream(args)); // update ImageModel table 
					});
				}, null);

				// The id is sent as a query suffix, e.g. customer 42 gives "&customerId=42".
				var _myProfileModels = await _myAccountBusiness.GetMyProfileDetails(_username, _apiKey, "&customerId=" + _customerId);
				_myProfileModelList = _myProfileModels.ToList();
				// FirstOrDefault yields null for an empty result, so the next line then throws and
				// the catch below leaves the name and list unset.
				_myProfileModel = _myProfileModels.FirstOrDefault();
				customerName.Text = _myProfileModel.CustomerFirstLastName;
				profilelistview.ItemsSource = _myProfileModelList;
				
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}
		}

		protected override void OnDisappearing()
		{
			try
			{
				base.OnDisappearing();
				MessagingCenter.Unsubscribe<byte[]>(this, "ImageSelected");
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}

		}

		private async void GetImage()
		{
			try
			{
				var count = await _connection.Table<ProfileImageModel>().CountAsync();
				var allImages = await _connection.Table<ProfileImageModel>().ToListAsync();
				// Only the row matching _customerId is used, so pictures stored for other
				// customers are left alone.
				var image = await _connection.Table<ProfileImageModel>().Where(h => h.CustomerId == _customerId).FirstOrDefaultAsync();

				if (image != null)
				{
					byte[] imgbyte = image.Content;
					_imageBytes = image.Content;
					// The lambda returns this same stream instance each time the image source asks
					// for it.
					Stream ms = new MemoryStream(imgbyte);
					userImage.Source = ImageSource.FromStream(() => ms);
				}
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}
		}

		private async void SaveImageInBytes(Stream stream)
		{
			try
			{
				using (var ms = new MemoryStream())
				{
					// The stream is copied from its current position, which is the start for the
					// freshly created MemoryStreams passed in.
					stream.CopyTo(ms);
					_imageBytes = ms.ToArray();
				}

				if (_imageBytes != null)
				{
					var imageModel = new ProfileImageModel();
					imageModel.CustomerId = _customerId;
					imageModel.Content = _imageBytes;

					int add = 0;

					try
					{
						var profileimageExist = await _connection.Table<ProfileImageModel>().Where(h => h.CustomerId == _customerId).FirstOrDefaultAsync();

						if (profileimageExist != null)//update the image
						{
							// The existing row is deleted and a new one inserted, so saving again
							// replaces the picture rather than adding a second row.
							await _connection.Table<ProfileImageModel>().Where(i => i.CustomerId == _customerId).DeleteAsync();
						}

						if (add != 1)
						{
							add = await _connection.InsertAsync(imageModel);
						}
					}
					catch (Exception e)
					{
						throw e;
					}
				}
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}

		}

		public Stream BytesToStream(byte[] bytes)
		{
			return new MemoryStream(bytes);
		}

		async void edit_Clicked(object sender, EventArgs e)
		{
			// The page receives the model loaded in OnAppearing, which is null if that load
			// failed.
			await Navigation.PushAsync(new EditProfilePage( App.Resolve<ICustomerBusiness>(), _myProfileModel));
		}

		private void profilelistview_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;
			Task.Delay(500);
			if (sender is ListView lv) lv.SelectedItem = null;

		}

		private void profilelistview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
				return;
			Task.Delay(500);
			if (sender is ListView lv) lv.SelectedItem = null;
		}

		async public void SelectImageClicked(object sender, EventArgs args)
		{
			try
			{
				// The sheet returns the tapped button's text; Cancel or dismissal matches neither
				// branch, so nothing happens.
				string action = await DisplayActionSheet("Add Photo From :", "Cancel", null, "Library", "Take Photo");
				if (action == "Library")
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						try
						{
							// On Android this yields App.DefaultImageId; on other platforms it
							// yields null because no name is passed.
							var imageFileName = SetImageFileName();
							var client = DependencyService.Get<CameraInterface>();
							client.LaunchGallery(FileFormatEnum.JPEG, imageFileName);
						}
						catch (Exception ex)
						{
							var msg = ex.Message;
						}
					});
				}
				else if (action == "Take Photo")
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						try
						{
							var imageFileName = SetImageFileName();
							var client = DependencyService.Get<CameraInterface>();
							client.LaunchCamera(FileFormatEnum.JPEG, imageFileName);
						}
						catch (Exception ex)
						{
							var msg = ex.Message;
						}
					});
				}
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}
		}

		public async void SelectImagePopup(object sender, EventArgs e)
		{
			try
			{
				var image = ((Image)sender).Source;

				// The popup opens only once bytes have been loaded from the database or received
				// from a new selection.
				if (_imageBytes != null)
				{
					await PopupNavigation.Instance.PushAsync(new PhotoViewPopupPage(this._imageBytes));
				}
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}
		}

		/// <summary>
		/// On Android, App.ImageIdToSave is always set, to the given name or App.DefaultImageId.
		/// Elsewhere, a null name returns null and leaves App.ImageIdToSave unchanged.
		/// </summary>
		private string SetImageFileName(string? fileName = null)
		{
			if (Device.RuntimePlatform == "Android")
			{
				if (fileName != null)
				{
					App.ImageIdToSave = fileName;
				}
				else
				{
					App.ImageIdToSave = App.DefaultImageId;
				}

				return App.ImageIdToSave;
			}
			else
			{
				if (fileName != null)
				{
					App.ImageIdToSave = fileName;
					return fileName;
				}
				else
				{
					return null;
				}
			}

		}

		private void Refresh()
		{
			try
			{
				// App.CroppedImage holds the cropped picture bytes; the picture is shown and saved
				// just as in the "ImageSelected" handler.
				if (App.CroppedImage != null)
				{
					Stream stream = new MemoryStream(App.CroppedImage);
					userImage.Source = ImageSource.FromStream(() => stream);

					_imageupdated = true;

					//update ImageModel table
					SaveImageInBytes(new MemoryStream(App.CroppedImage));
				}
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}
		}

		private async void Setup()
		{
			try
			{
				// The guard means CrossMedia is initialized at most once per page instance.
				if (_mediaPicker != null)
					return;
				await CrossMedia.Current.Initialize();
				_mediaPicker = CrossMedia.Current;
			}
			catch (Exception ex)
			{
				var msg = ex.Message;
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true suppresses the default back handling after the page has been popped
			// explicitly.
			Navigation.PopAsync();
			return true;
		}
	}
}
