// Registers what the phone's platform code provides the app: its platform interfaces, and where
// the stand-in packages keep their data.
using BaseXamarinApp;
using Xamarin.Forms;

namespace Phone
{
    static class PhoneServices
    {
        public static void Register(PhoneHost phone)
        {
            DependencyService.RegisterSingleton<ISQLiteDB>(new SQLiteDB(phone.DataFolder));
            DependencyService.RegisterSingleton<IidealTimeout>(new IdealTimeout(phone));
            DependencyService.RegisterSingleton<CameraInterface>(new Camera(phone.DataFolder));
            DependencyService.RegisterSingleton<ILocalFileProvider>(new LocalFileProvider(phone.DataFolder));
            DependencyService.RegisterSingleton<CalendarEventsAddInterface>(new CalendarEvents(phone.DataFolder));
            DependencyService.RegisterSingleton<IRegisterTokenforMessaging>(new RegisterToken());
            Xamarin.Essentials.SecureStorage.Folder = phone.DataFolder;
            Xamarin.Essentials.VersionTracking.Folder = phone.DataFolder;
            Plugin.Media.MediaImplementation.GalleryFolder = phone.DataFolder;
        }
    }
}
