/*
 * A loading popup whose message can change while it shows, and which removes itself from the popup
 * stack when closed.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadPage : PopupPage
    {
        public LoadPage()
        {
            InitializeComponent();
        }

        public void AtualizarTexto(string _texto)
        {
            labelTexto.Text = _texto;
        }

        public async void Close()
        {
            // Any exception from popping is swallowed, so a second Close never throws to its
            // caller.
            try
            {
                await Navigation.PopPopupAsync();
            }
            catch (Exception) { }
        }
    }
}
