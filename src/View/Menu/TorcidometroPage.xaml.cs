/*
 * Shows the cheering ranking: each time the page appears it clears its stack, awaits the ranked
 * list from RankingTorcidometroViewModel, sets medals and positions on the entries, and adds a
 * list view, or a gray error label when no list comes back.
 */
using System;
using BrimeVel.Model;
using Xamarin.Forms;
using BrimeVel.ViewModel;
using BrimeVel.View.Customs;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TorcidometroPage : ContentPage
    {
        User User;
        public TorcidometroPage(User _user)
        {
            InitializeComponent();
            User = _user;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs on every return to this page, so each visit loads again and replaces
            // the earlier list or error label.
            CarregarRankingAsync();
        }
        private async void CarregarRankingAsync()
        {
            stackTorcidometro.Children.Clear();
            // Only a null result leads to the error label; an empty list still adds an empty list
            // view.
            var result = await RankingTorcidometroViewModel.GetRankingList(this);
            if (result != null)
            {

                // Each guard checks Count, so a ranking of two entries gets only gold and silver
                // and no index goes out of range.
                if (result.Count > 0) result[0].Medalha = "OURO.png";
                if (result.Count > 1) result[1].Medalha = "PRATA.png";
                if (result.Count > 2) result[2].Medalha = "BRONZE.png";

                for (int i = 0; i < result.Count; i++)
                {
                    // Pos is one-based from list order, so the third entry gets 3; the percentage
                    // then gets a suffix, turning 45 into "45%".
                    result[i].Pos = i + 1;

                    result[i].TorcidaPercentual = result[i].TorcidaPercentual + "%";
                }

                stackTorcidometro.Children.Add(RankingAtleticasView.GetListView(result, true));
            }
            else
            {
                stackTorcidometro.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = 10,
                    TextColor = Color.Gray,
                    Text = "Não foi possível carregar o torcidômetro, verifique sua internet :("
                });
            }
        }
    }
}
