/*
 * Shows a popup whose web view, along with the page itself, goes to a view model built from the
 * given user to get an access token. Background taps never dismiss it; Close removes it.
 */
using System;
using BrimeVel.Model;
using BrimeVel.ViewModel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacebookPopUp : PopupPage
    {
        User User;
        FacebookViewModel ViewModel;

        public FacebookPopUp(User _user)
        {
            User = _user;

            InitializeComponent();

            this.ViewModel = new FacebookViewModel(User);
            
            // Must follow InitializeComponent, which creates webView.
            this.ViewModel.GetAccessToken(webView, this);
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped.
            return false;
        }        

        public async void Close()
        {
            // Exceptions from popping are swallowed, so they never escape this async void method.
            try
            {
                await this.Navigation.PopPopupAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
