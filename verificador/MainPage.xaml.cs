/*
 * Xamarin.Forms content page whose constructor only loads its XAML-declared layout.
 */
namespace verificador {
    
    
    public partial class MainPage : global::Xamarin.Forms.ContentPage {
        public MainPage() {
            // Creates the XAML-declared controls; code touching them must run after this.
            this.InitializeComponent();
        }
    }
}
