/*
 * Shows a PDF from a web address in a WebView and lets the user share it. The constructor queues a
 * load that downloads the file through the platform's ILocalFileProvider and keeps the saved path
 * in localPathFile. It then points the WebView at the address: through an embedded web viewer on
 * Android, and directly on other platforms. Sharing downloads the same address again, overwrites
 * the saved file and hands it to the Xamarin.Essentials share sheet. An empty address instead
 * shows a fixed landing page, with the share and refresh controls hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using System.Runtime.Versioning;
using BaseXamarinApp.Custom;
using System.Linq;
using Xamarin.Essentials;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoicePDFPage : ContentPage
    {
        /// <summary>
        /// Path returned by SaveFileToDisk during the first load. img_Clicked writes over this
        /// file, and the field stays null if that load failed before saving.
        /// </summary>
        string localPathFile;
        string _pdfurl;
        string _formTitle;
        /// <summary>
        /// Counts handled Navigated events. It is never reset, so the reload in PdfView_Navigated
        /// happens at most once per page instance.
        /// </summary>
        int refreshCount;
        public InvoicePDFPage(string pdfurl, string formTitle = null)
        {
            _pdfurl = pdfurl;
            // The title is used only as the share sheet title.
            _formTitle = formTitle ?? "Invoice PDF";
            InitializeComponent();
            // The logo is replaced only when the app properties hold a logoImageSource entry;
            // otherwise logoImage keeps its initialized source.
            if (Application.Current.Properties.ContainsKey("logoImageSource"))
            {
                logoImage.Source = Application.Current.Properties["logoImageSource"].ToString();
            }
            // The load is queued on the main thread and awaits the download and save, so the
            // page shows at once with its indicator running instead of freezing the app.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Only an exactly empty address selects the landing branch. A null address takes
                // the download path and throws inside the try.
                if (pdfurl != "")
                {
                    BusyIndicator.IsRunning = true;
                    BusyIndicator.IsVisible = true;
                    try
                    {

                        string saveFileToDiskResult = string.Empty;
                        var dependency = DependencyService.Get<ILocalFileProvider>();
                        // With no provider registered, the alert shows and the lambda returns with
                        // the busy indicator still running. The page stays open.
                        if (dependency == null)
                        {
                            DisplayAlert("Error loading PDF", "Computer says no", "OK");
                            return;
                        }
                        var uri = new Uri(pdfurl.Replace(".pdf", ""));
                        string fileName = uri.Segments.Last() + ".pdf";
                        using (var httpClient = new System.Net.Http.HttpClient())
                        {
                            // A failed download or save ends in the catch below, which turns it
                            // into an alert and a pop.
                            var pdfStream = await httpClient.GetStreamAsync(pdfurl);
                            saveFileToDiskResult = await dependency.SaveFileToDisk(pdfStream, fileName ?? "");
                            localPathFile = saveFileToDiskResult;

                        
                        }

                        // An empty or whitespace path from the provider counts as a failed save.
                        // Unlike the catch, this branch leaves the page open.
                        if (string.IsNullOrWhiteSpace(saveFileToDiskResult))
                        {
                            DisplayAlert("Error loading PDF", "Computer says no", "OK");
                            return;
                        }

                        if (Device.RuntimePlatform == "Android")
                        {
                            PdfView.Source = $"https://docs.google.com/gview?embedded=true&url={_pdfurl}";
                        }
                        else
                        {
                            PdfView.Source = pdfurl;
                        }
                    }
                    catch (Exception)
                    {
                        DisplayAlert("Error loading PDF", "Computer says no", "OK");
                        Navigation.PopAsync();
                        return;

                    }
                    // ProviderId must exist in Application.Current.Properties. This lookup sits
                    // outside the try, so a missing key throws uncaught.
                    if (Application.Current.Properties["ProviderId"].ToString() == "2766" || Application.Current.Properties["ProviderId"].ToString() == "2129")
                    {
                        lblshare.IsVisible = true;
                        imgshare.IsVisible = false;
                    }
                    else
                    {
                        imgshare.IsVisible = true;
                        lblshare.IsVisible = false;
                    
                    }
                }
                else
                {
                    PdfView.Source = "https://www.landing-site.example/landingpage/index";
                    imgshare.IsVisible = false;
                    lblshare.IsVisible = false;
                    btnRefresh.IsVisible = false;
                }
                // Reached by the success and landing branches only; every early return skips it.
                BusyIndicator.IsRunning = false;
                BusyIndicator.IsVisible = false;
            });
        }

        private void PdfView_Navigated(object sender, WebNavigatedEventArgs e)
        {
                // On the first navigation the source is set to the URL just reached, forcing one
                // reload. Later navigations, including that reload, do nothing here.
                if (refreshCount == 0)
                {
                    refreshCount++;
                    PdfView.Source = e.Url;
                }
        }

        /// <summary>
        /// The share flow downloads the file again and overwrites localPathFile, so it relies on
        /// the page's first download having set that path. With no address the share icons stay
        /// hidden.
        /// </summary>
        private async void img_Clicked(object sender, EventArgs e)
        {
            try
            {
                BusyIndicator.IsRunning = true;
                BusyIndicator.IsVisible = true;
                Stream pdfStream;
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                     pdfStream = await httpClient.GetStreamAsync(_pdfurl);
                }
              
                // If localPathFile is null, the write below throws and the catch shows the sharing
                // alert.
                var file = localPathFile;

                // The response is buffered fully in memory, then written over the whole file in
                // one call.
                using (var memStream = new System.IO.MemoryStream())
                {
                    await pdfStream.CopyToAsync(memStream);
                    System.IO.File.WriteAllBytes(file, memStream.ToArray());
                }
                ShareFileRequest shareFileRequest = new ShareFileRequest();
                shareFileRequest.Title = _formTitle;
                shareFileRequest.File = new ShareFile(file);
                await Share.RequestAsync(shareFileRequest);
                BusyIndicator.IsRunning = false;
                BusyIndicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                // The exception is discarded; the user only sees the alert after the indicator is
                // cleared.
                _ = ex.Message;
                SetBusyIndicator(false);
                await DisplayAlert("Error sharing PDF", "Computer says no", "OK");
            }
        }
        private async void Back_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Failures from popping are swallowed, so the button then simply does nothing.
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }
        private void refresh_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Reassigns the source by the same platform rule as the first load, which reloads
                // the viewer. The button is hidden when the address is empty.
                if (Device.RuntimePlatform == "Android")
                {
                    PdfView.Source = $"https://docs.google.com/gview?embedded=true&url={_pdfurl}";
                }
                else
                {
                    PdfView.Source = _pdfurl;
                }
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }
        /// <summary>
        /// method to set the busy indicator active and visible
        /// </summary>
        /// <param name="isBusyIndicatorIsVisible"></param>
        private void SetBusyIndicator(bool isBusyIndicatorIsVisible)
        {
            // The chained assignment gives IsRunning and IsVisible the same value.
            BusyIndicator.IsRunning = BusyIndicator.IsVisible = isBusyIndicatorIsVisible;
        }
    }
}
