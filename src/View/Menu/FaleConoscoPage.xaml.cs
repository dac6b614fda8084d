/*
 * A contact form. The message box can start pre-filled, and the send button takes the user's
 * association colours. Sending posts the text together with the user's email and reports the
 * outcome in an alert.
 */
using System;
using BrimeVel.Model;
using BrimeVel.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaleConoscoPage : ContentPage
    {
        User User;

        /// <summary>
        /// _texto pre-fills the message, as the chat's report does.
        /// </summary>
        public FaleConoscoPage(User _user, string _texto)
        {
            InitializeComponent();
            User = _user;
            editorMensagem.Text = _texto;
            // User.Inter must be set before this page is built, because its colours are read here
            // and a null Inter would throw.
            frameEnviar.BackgroundColor = User.Inter.CorFundo;
            labelEnviar.TextColor = User.Inter.CorTexto;
        }

        async void Enviar(object sender, EventArgs e)
        {
            // Whitespace-only text is refused before any request is made.
            if (string.IsNullOrWhiteSpace(editorMensagem.Text))
            {
                await DisplayAlert("Erro", "Escreva sua mensagem.", "Ok");
                return;
            }
            var _resposta = await HttpsRequests<FaleConoscoRequest, SimpleResponse>.GetAsync(new FaleConoscoRequest(User.Email, editorMensagem.Text), null, false);
            // A null answer and any Ret other than the string "true" both count as failure. In
            // that case the typed text is kept so it can be sent again.
            if (_resposta != null && _resposta.Ret == "true")
            {
                editorMensagem.Text = "";
                await DisplayAlert("Sucesso", "Mensagem enviada com sucesso.", "Ok");
            }
            else
            {
                await DisplayAlert("Erro", "Não foi possível enviar sua mensagem :(", "Ok");
            }
        }
    }
}
