/*
 * Runs a web login in a WebView and reads the access token from the redirect URLs it visits. The
 * token is checked on both Navigating and Navigated, and only the first non-empty one is kept.
 * Once a token exists, the WebView is hidden and the Graph API is asked for the user's name, email
 * and picture URL, which are copied into the User passed in. An empty email or a failed login
 * opens the registration page. Otherwise the logged-in user is saved to local config and the
 * events page opens. Errors show an alert and pop this page.
 */
using System;
using System.Threading.Tasks;
using BrimeVel.Model;
using BrimeVel.ViewModel;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacebookPage : ContentPage
    {
        /// <summary>
        /// The caller's User object, filled in with the profile data before it is passed to the
        /// next page.
        /// </summary>
        User User;
        /// <summary>
        /// Stays null until the first non-empty token is found, and is never replaced after that.
        /// </summary>
        string AccessToken;
        const string ClientId = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// Implicit-flow dialog: the token comes back in the URL fragment of the login_success
        /// redirect, not in a response body. The photo refresh opens the same dialog.
        /// </summary>
        internal static string UrlDialogo => App.Facebook + "dialog/oauth?client_id=" + ClientId + "&display=popup&response_type=token&redirect_uri=" + App.Facebook + "connect/login_success.html&scope=email";

        public FacebookPage(User _user)
        {
            InitializeComponent();

            try
            {
                User = _user;
                NavigationPage.SetHasNavigationBar(this, false);
                webView.Source = UrlDialogo;
                webView.HeightRequest = 1;

                webView.Navigated += WebViewOnNavigated;

                webView.Navigating += (sender, e) =>
                {
                    // Checking the token here catches it before the page loads, and the load
                    // indicator shows until Navigated hides it.
                    var Token = ExtractAcessTokenFromUrl(e.Url);
                    if (AccessToken == null && Token != string.Empty)
                    {
                        AccessToken = Token;
                    }
                    load.IsVisible = true;
                };

            }
            catch (Exception)
            {
                Navigation.PopAsync();
            }
        }

        private async void WebViewOnNavigated(object sender, WebNavigatedEventArgs e)
        {
            load.IsVisible = false;

            // An empty URL, or any result other than success, ends the flow.
            if (e.Url == "" || e.Result == WebNavigationResult.Timeout || e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Cancel)
            {
                await DisplayAlert("Erro", "Não foi possível conectar ao facebook :(", "Ok");
                await Navigation.PopAsync();
            }
            else
            {
                var Token = ExtractAcessTokenFromUrl(e.Url);
                if (AccessToken == null && Token != string.Empty)
                {
                    AccessToken = Token;
                }

                // Intermediate pages carry no token, so the WebView stays visible until a redirect
                // with a token arrives.
                if (AccessToken != "" && AccessToken != null)
                {
                    webView.IsVisible = false;

                    await GetFacebookProfileAsync(AccessToken);
                }
            }

        }

        /// <summary>
        /// Example: "…connect/login_success.html#access_token=ABC&amp;expires_in=5183" has its
        /// known prefix removed, leaving "ABC&amp;expires_in=5183", and everything from
        /// "&amp;expires_in=" on is cut, giving "ABC". URLs without both markers give an empty
        /// string, and a null url throws.
        /// </summary>
        internal static string ExtractAcessTokenFromUrl(string url)
        {
            if (url.Contains("access_token") && url.Contains("&expires_in="))
            {

                string tokenInfo = url.Replace(App.Facebook + "connect/login_success.html#access_token=", "");

                return tokenInfo.Remove(tokenInfo.IndexOf("&expires_in="));

            }
            return string.Empty;
        }

        public async Task GetFacebookProfileAsync(string acessToken)
        {
            try
            {
                var ObjFB = await HttpsRequests<SimpleRequest, FacebookResponse>.GetAsync(new SimpleRequest(App.Graph + "v2.7/me/?fields=name,picture,email&access_token=" + acessToken), null, true);
                // A null or empty id means nothing further happens and the page stays open.
                if (ObjFB.id != "" && ObjFB.id != null)
                {
                    User.Email = ObjFB.email;
                    User.Nome = ObjFB.name;

                    // With redirect=0 the picture endpoint returns JSON whose data.url holds the
                    // image address.
                    var ObjPicFB = await HttpsRequests<SimpleRequest, PictureResponse>.GetAsync(new SimpleRequest(App.Graph + "v2.7/me/picture?type=large&redirect=0&access_token=" + acessToken), null, true);
                    User.Foto = ObjPicFB.data.url;

                    // Only an exactly empty email skips the login call, while a null email still
                    // goes to Logar.
                    if (User.Email == "")
                    {
                        await Navigation.PushModalAsync(new CadastroPage(User));
                    }
                    else
                    {
                        var logado = await LoginViewModel.Logar(User, this, TipoLogin.Facebook);

                        // A null result from Logar sends the user to registration with the profile
                        // prefilled.
                        if (logado == null)
                        {
                            await Navigation.PushModalAsync(new CadastroPage(User));
                        }
                        else
                        {
                            if (logado.Foto == null)
                                logado.Foto = "defaultuser.png";

                            using (var c = new AcessoDados())
                            {
                                // IdAtletica is -1 when the user has no Inter.
                                c.InsertConfig(new ConfigDatabase()
                                {
                                    Email = logado.Email,
                                    IdAtletica = logado.Inter != null ? logado.Inter.Id : -1,
                                    Nome = logado.Nome,
                                    fotoUrl = logado.Foto
                                });
                            }

                            await Navigation.PushModalAsync(new NavigationPage(new EventosPage(logado))
                            {
                                BarBackgroundColor = Color.FromHex("#4CAF50"),
                                BarTextColor = Color.White
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
                // This catches failures from either Graph request, from Logar or from the database
                // write.
                await DisplayAlert("Erro", "Não foi possível logar com o facebook, tente novamente mais tarde", "Ok");
                await Navigation.PopAsync();
            }
        }
    }

}
