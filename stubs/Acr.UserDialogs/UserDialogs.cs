// Stand-in for the Acr.UserDialogs library, which is not served here: only the members that the
// pages call. The program that runs the app sets Instance, as UserDialogs.Init does on Android.
namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }
}
