/*
 * Shows a chat screen and lets it hand off to a contact form. The constructor builds a ChatView
 * over two groups, "Geral" and the user's Inter.Nome. DenunciarChat replaces the master page's
 * Detail with a FaleConoscoPage holding the given text, with its bar coloured from the user's
 * Inter theme.
 */
using BrimeVel.Model;
using BrimeVel.View.Customs;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        ChatView Chat;
        User User;
        MasterDetailPage1 Master;

        public ChatPage(User _user, MasterDetailPage1 _masterPage)
        {
            InitializeComponent();

            User = _user;
            Master = _masterPage;
            List<string> GroupNames = new List<string>() { "Geral", _user.Inter.Nome };

            // The page's XAML root must be a Grid, because Content as Grid gives null for any
            // other root.
            Chat = new ChatView(GroupNames, this, Content as Grid, _user, ChatTipo.Simples);
        }

        public void DenunciarChat(string _texto)
        {
            FaleConoscoPage _faleConoscoPage = new FaleConoscoPage(User, _texto);

            Master.Detail = new NavigationPage(_faleConoscoPage) { BarBackgroundColor = User.Inter.CorFundo, BarTextColor = User.Inter.CorTexto };
            _faleConoscoPage.Title = "Fale conosco";
        }
    }
}
