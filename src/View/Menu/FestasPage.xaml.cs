/*
 * Shows the parties. The constructor starts the load without waiting for it, and when the answer
 * arrives stackFestas gets either a list built from the server's festas entries or a grey error
 * label.
 */
using System.Linq;
using BrimeVel.Model;
using BrimeVel.View.Customs;
using BrimeVel.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FestasPage : ContentPage
    {
        User User;

        public FestasPage(User _user)
        {
            InitializeComponent();
            User = _user;
            // The constructor returns before the answer arrives, so the stack stays empty until
            // the request finishes.
            CarregarFestas();
        }

        private async void CarregarFestas()
        {
            var _resposta = await HttpsRequests<SimpleRequest, FestasResponse>.GetAsync(new SimpleRequest("festas.php"), null, false);
            if (_resposta?.festas != null)
            {
                // Each server entry is copied field by field into a Festa, and the whole list is
                // then built together with the user.
                stackFestas.Children.Add(FestasListView.GetList(_resposta.festas.Select(_festa => new Festa(_festa.texto, _festa.data, _festa.localizacao, _festa.linkcompra, _festa.imagem)).ToList(), User));
            }
            else
            {
                stackFestas.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Não foi possível carregar as festas :(",
                    TextColor = Color.Gray,
                    Margin = 10
                });
            }
        }
    }
}
