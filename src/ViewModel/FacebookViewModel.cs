/*
 * GetAccessToken points a web view at the Facebook dialog and reads every page it reaches, looking
 * for a token in the URL. The first token found is used to ask the Graph API for the large profile
 * picture, whose URL is then stored on the user and in the local store. The popup closes on a
 * failed load or once the picture lookup is done.
 */
using BrimeVel.Model;
using BrimeVel.View;
using BrimeVel.View.PopUps;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    /// <summary>
    /// Refreshes the stored photo through Facebook when the old link no longer loads.
    /// </summary>
    public class FacebookViewModel
    {
        User User;
        string AccessToken;

        public FacebookViewModel(User _user)
        {
            User = _user;
        }

        public void GetAccessToken(WebView _webView, FacebookPopUp _popUp)
        {
            _webView.Source = FacebookPage.UrlDialogo;
            // The handler stays attached, so later navigations keep arriving. AccessToken makes
            // only the first token count.
            _webView.Navigated += async (s, e) =>
            {
                if (e.Result != WebNavigationResult.Success)
                {
                    _popUp.Close();
                    return;
                }
                var _token = FacebookPage.ExtractAcessTokenFromUrl(e.Url);
                // While no token is found the popup stays open, waiting for the next navigation.
                if (AccessToken != null || _token == string.Empty)
                    return;
                AccessToken = _token;

                var _foto = await HttpsRequests<SimpleRequest, PictureResponse>.GetAsync(new SimpleRequest(App.Graph + "v2.7/me/picture?type=large&redirect=0&access_token=" + _token), null, true);
                // If the picture lookup fails, the old photo is kept and the popup still closes.
                if (_foto?.data?.url != null)
                {
                    User.Foto = _foto.data.url;
                    using (var _dados = new AcessoDados())
                    {
                        _dados.UpdateFoto(User.Foto);
                    }
                }
                _popUp.Close();
            };
        }
    }
}
