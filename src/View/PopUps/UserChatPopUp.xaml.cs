/*
 * Shows a popup for one chat message with the sender's name, text and photo, and offers report,
 * reply and like actions. The constructor keeps the message, the chat view and the current user,
 * and every handler works through them. Reporting removes the message from the chat, passes a
 * report text to the chat's page and closes the popup. Replying reveals an entry whose text is
 * sent as a new message through the chat. Liking marks the message once, sends a like request over
 * the user's websocket and stores it in the local database.
 */
using BrimeVel.Model;
using BrimeVel.View.Customs;
using BrimeVel.ViewModel;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserChatPopUp : PopupPage
    {
        ChatView Chat;
        User User;
        Mensagem Mensagem;
        public UserChatPopUp(Mensagem _mensagem, ChatView _chat, User _user)
        {
            InitializeComponent();

            Chat = _chat;
            User = _user;
            Mensagem = _mensagem;

            labelUsuario.Text = _mensagem.RemetenteNome;
            labelMensagem.Text = _mensagem.Texto;

            if (_mensagem.isLiked)
            {
                imageHeart.Source = "heartSelected.png";
            }

            // The photo is set only when non-empty, so otherwise the image keeps the source it
            // already has.
            if(_mensagem.RemetenteFoto != null && _mensagem.RemetenteFoto != "")
            {
                imageUser.Source = _mensagem.RemetenteFoto;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Close pops the popup itself, and false is returned so the base background handling does
        /// not also close it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            Close();

            return false;
        }
        public async void Close()
        {
            // Any exception from popping is swallowed, since an async void method has no caller
            // that could catch it.
            try
            {
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception) { }
        }

        void Denunciar(System.Object sender, System.EventArgs e)
        {   
            string msg = "O usuário '"+ Mensagem.RemetenteNome+"' Falou '"+Mensagem.Texto+"', gostaria que revisassem o que ele disse.";
            // The message is removed from the chat by its Id before the report text is sent.
            Chat.RetirarMsgDenunciada(Mensagem.Id);
            Chat.Page.DenunciarChat(msg);
            Close();
        }

        void Responder(System.Object sender, System.EventArgs e)
        {
            gridBotoes.IsVisible = false;
            gridResponder.IsVisible = true;
            entryMensagem.Focus();
        }

        void Enviar(System.Object sender, System.EventArgs e)
        {
            // Text made only of spaces is rejected; after a send the entry is cleared and stays
            // open for another reply.
            if(entryMensagem.Text != null && entryMensagem.Text.Replace(" ",  "").Length > 0)
            {
                Chat.EnviarMensagem(new Mensagem(entryMensagem.Text, MensagemTipo.message, User.Nome, false, User.Email, -1, User.Inter.Id, "", DateTime.Now.ToString("HH:mm"), 0, User.Foto));
                entryMensagem.Text = "";
            }
        }

        void entryMensagem_Completed(System.Object sender, System.EventArgs e)
        {
            // Pressing Enter reuses the send handler, which ignores its sender and event
            // arguments.
            Enviar(null, null);
        }

        async void Like(System.Object sender, System.EventArgs e)
        {
            // The flag is set before the request and the database write, so repeated taps send
            // only one like; there is no unlike path.
            if (!Mensagem.isLiked)
            {
                Mensagem.isLiked = true;
                
                User.WebSocket.AddRequest(new ChatProtocol((int)MensagemTipo.like, "", Mensagem.Id));
                using (var database = new AcessoDados())
                {
                    database.SetLike(Mensagem.Id);
                }
                imageHeart.Source = "heartSelected.png";

            }
        }
    }
}
