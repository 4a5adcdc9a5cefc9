/*
 * Android launch activity. On creation it initialises Xamarin.Essentials, Xamarin.Forms and
 * UserDialogs with this activity, then loads App, so all three are ready before any page is built.
 * Screen size, orientation and layout changes listed in the attribute do not recreate the
 * activity.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace verificador.Droid
{
    [Activity(Label = "verificador", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            LoadApplication(new App());
        }
    }
}
