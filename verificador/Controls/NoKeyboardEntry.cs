/*
 * Subclasses the Xamarin.Forms Entry text box without adding any behavior.
 */
using Xamarin.Forms;

namespace verificador.Controls
{
    public class NoKeyboardEntry : Entry
    {
        public NoKeyboardEntry()
        {
        }
    }
}
