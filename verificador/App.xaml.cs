/*
 * Starts on Verificador inside a NavigationPage, which lets it push further pages with back
 * navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace verificador
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new NavigationPage(new Verificador());
        }
    }
}
