/*
 * Sets up the login screen: the constructor keeps the passed User and passes it with the page to
 * Versao.VerificarVersao, then OnAppearing attaches tap handlers to the sign-up label, connect
 * frame and Facebook frame. Each handler shows Versao.MensagemAtualizacao instead of acting while
 * User.AppBloqueado is set. A successful Logar result is saved with AcessoDados and EventosPage
 * opens modally.
 */
using BrimeVel.Services;
using BrimeVel.Model;
using BrimeVel.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
		private User User;

		public LoginPage(User _user)
		{
			this.InitializeComponent();

			User = _user;

			NavigationPage.SetHasNavigationBar(this, false);

			Versao.VerificarVersao(User, this);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			var recognizer = new TapGestureRecognizer();
			recognizer.Tapped += (s, e) =>
			{
				if (User.AppBloqueado)
					Versao.MensagemAtualizacao(this);
				else Navigation.PushAsync(new CadastroPage(User));
			};
			// OnAppearing runs every time the page reappears, so old recognizers are cleared
			// first; otherwise each return would add another handler and one tap would fire
			// several times.
			labelCadastre.GestureRecognizers.Clear();
			labelCadastre.GestureRecognizers.Add(recognizer);

			var recognizer2 = new TapGestureRecognizer();
			recognizer2.Tapped += async (s, e) =>
			{
				if (User.AppBloqueado)
					Versao.MensagemAtualizacao(this);
				else
				{
					// Disabled while the login runs so repeated taps don't start parallel logins;
					// it is re-enabled on every path.
					frameConectar.IsEnabled = false;
					// Only null is rejected; an empty string still goes on to Logar.
					if ((entryEmail.Text == null) || (entrySenha.Text == null))
					{
						labelWarning.IsVisible = true;
					}
					else
					{
						labelWarning.IsVisible = false;

						User.Email = entryEmail.Text;
						User.Senha = entrySenha.Text;

						User user = await LoginViewModel.Logar(User, this, TipoLogin.Normal);

						if (user == null)
						{
							await DisplayAlert("Erro", "Usuário ou senha incorretos!", "Voltar");
							frameConectar.IsEnabled = true;
						}
						else
						{
							if (user.Foto == null)
								user.Foto = "defaultuser.png";

							using (var db = new AcessoDados())
							{
								db.InsertConfig(new ConfigDatabase()
								{
									Email = user.Email,
									IdAtletica = (user.Inter != null) ? user.Inter.Id : -1,
									Nome = user.Nome,
									fotoUrl = user.Foto
								});
							}
							await Navigation.PushModalAsync(new NavigationPage(new EventosPage(user))
							{
								BarBackgroundColor = Color.FromHex("#4CAF50"),
								BarTextColor = Color.White
							});
						}
					}
					frameConectar.IsEnabled = true;
				}
			};
			frameConectar.GestureRecognizers.Clear();
			frameConectar.GestureRecognizers.Add(recognizer2);

			var recognizer3 = new TapGestureRecognizer();
			recognizer3.Tapped += (s, e) =>
			{
				frameFacebook.IsEnabled = false;

				if (User.AppBloqueado)
				{
					Versao.MensagemAtualizacao(this);
					frameFacebook.IsEnabled = true;
					return;
				}
				Navigation.PushAsync(new FacebookPage(User));

				frameFacebook.IsEnabled = true;
			};
			frameFacebook.GestureRecognizers.Clear();
			frameFacebook.GestureRecognizers.Add(recognizer3);
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning false leaves the back press to the default handling.
			return false;
		}

	}
}
