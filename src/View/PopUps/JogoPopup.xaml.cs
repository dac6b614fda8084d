/*
 * Shows a popup form that creates a new Jogo or edits an existing one, depending on whether its
 * id_jogo is zero. The constructor fills two pickers with the names of every Atletica. For an
 * existing game it also copies the game's fields into labels, entries and pickers. AtualizarCriar
 * reads the form back into the same Jogo object, sends it to the JogosViewModel update or create
 * call, then closes the popup and asks the owning CriacaoJogosPage to reload the games for the
 * stored Modalidade.
 */
using System;
using System.Collections.Generic;


using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrimeVel.Model;
using BrimeVel.View.Menu.Admin;

namespace BrimeVel.View.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JogoPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The Jogo passed in is edited in place, so any fields assigned before a parse error stay
        /// changed on the caller's object.
        /// </summary>
        Jogo Jogo;
        /// <summary>
        /// Page and Modalidade are used only at the end of AtualizarCriar, to reload the owning
        /// page's list.
        /// </summary>
        CriacaoJogosPage Page;
        Modalidade Modalidade;

        public JogoPopup(Jogo _jogo, Modalidade _modalidade, CriacaoJogosPage _page)
        {
            InitializeComponent();

            Jogo = _jogo;
            Page = _page;
            Modalidade = _modalidade;

            // Only the names are kept for the picker; AtualizarCriar later turns the chosen name
            // back into an id through GetAtletica.
            List<Atletica> atleticas = Atletica.GetAllItens(false);
            List<string> atleticasNames = new List<string>();
            foreach(Atletica at in atleticas)
            {
                atleticasNames.Add(at.Nome);
            }

            pickerDesafiado.ItemsSource = atleticasNames;

            // The list is fetched a second time so each picker gets its own name list. Each selected
            // index below must be looked up in the list bound to that same picker.
            List<Atletica> atleticasDesafiante = Atletica.GetAllItens(false);
            List<string> atleticasDesafianteNames = new List<string>();
            foreach(Atletica at in atleticasDesafiante)
            {
                atleticasDesafianteNames.Add(at.Nome);
            }

            pickerDesafiante.ItemsSource = atleticasDesafianteNames;

            // A nonzero id_jogo marks an existing game, so the button switches to update mode and
            // the form is prefilled.
            if (Jogo.id_jogo != 0)
            {
                buttonAtualizarCriar.Text = "Atualizar";
                labelModalidade.Text = _jogo.esporteModalidade;
                labelGenero.Text = _jogo.genero;
                labelDataLocal.Text = _jogo.data_local;
                // data_jogo is nullable, so the date picker is set only when it has a value, while
                // the hour and minute entries get null text in that case.
                if (_jogo.data_jogo != null)
                    pickerData.Date = _jogo.data_jogo.Value;
                entryHora.Text = _jogo.data_jogo?.Hour.ToString();
                entryMinuto.Text = _jogo.data_jogo?.Minute.ToString();
                entryLocal.Text = _jogo.local;
                imageDesafiado.Source = _jogo.foto_desafiado;
                // IndexOf returns -1 when the stored name is missing from the list, which leaves
                // the picker with no selection.
                pickerDesafiado.SelectedIndex = atleticasNames.IndexOf(_jogo.nome_desafiado);
                imageDesafiante.Source = _jogo.foto_desafiante;
                pickerDesafiante.SelectedIndex = atleticasDesafianteNames.IndexOf(_jogo.nome_desafiante);
                labelDesafiado.Text = _jogo.nome_desafiado;
                labelDesafiante.Text = _jogo.nome_desafiante;
                labelPontoDesafiado.Text = _jogo.pontos_desafiado.ToString();
                entryPontoDesafiado.Text = _jogo.pontos_desafiado.ToString();
                labelPontoDesafiante.Text = _jogo.pontos_desafiante.ToString();
                entryPontoDesafiante.Text = _jogo.pontos_desafiante.ToString();
            }
            else
            {
                buttonAtualizarCriar.Text = "Criar";
            }
        }

        private void Voltar(object sender, EventArgs e)
        {
            Close();
        }

        private async void AtualizarCriar(object sender, EventArgs e)
        {
            // With no selection (index -1), the id already on the Jogo is kept.
            if(pickerDesafiado.SelectedIndex != -1)
                Jogo.id_desafiado = Atletica.GetAtletica((string) pickerDesafiado.SelectedItem, true, "0").Id;
            if (pickerDesafiante.SelectedIndex != -1)
                Jogo.id_desafiante = Atletica.GetAtletica((string)pickerDesafiante.SelectedItem, true, "0").Id;
            try
            {
                Jogo.pontos_desafiado = int.Parse(entryPontoDesafiado.Text);
                Jogo.pontos_desafiante = int.Parse(entryPontoDesafiante.Text);
                Jogo.data_jogo = pickerData.Date;
                // Only the date part of the picker is kept; hour and minute come from the free-text
                // entries, so a blank or non-numeric entry stops here before anything is saved.
                Jogo.data_jogo = new DateTime(pickerData.Date.Year, pickerData.Date.Month, pickerData.Date.Day, int.Parse(entryHora.Text), int.Parse(entryMinuto.Text), 0);
            }
            catch (Exception)
            {
                await DisplayAlert("Erro", "Preencha o placar e o horário com números.", "Ok");
                return;
            }
            Jogo.local = entryLocal.Text;

            if(Jogo.id_jogo != 0)
            {
                // A winner is set only when some score is positive. The comparison is strict, so a
                // tie such as 2 to 2 picks id_desafiante, and 0 to 0 leaves id_vencedora as it
                // was.
                if(Jogo.pontos_desafiado > 0 || Jogo.pontos_desafiante > 0)
                    Jogo.id_vencedora = Jogo.pontos_desafiado > Jogo.pontos_desafiante ? Jogo.id_desafiado : Jogo.id_desafiante;

                if(await ViewModel.JogosViewModel.UpdateJogoAdmin(Jogo, this))
                {
                    await DisplayAlert("Sucesso", "Jogo alterado com sucesso.", "Ok");
                }
                else
                {
                    await DisplayAlert("Erro", "Não foi possível alterar o jogo", "Ok");
                }
            }
            else
            {
                if(await ViewModel.JogosViewModel.CreateJogoAdmin(Jogo, this))
                {
                    await DisplayAlert("Sucesso", "Jogo criado com sucesso.", "Ok");
                }
                else
                {
                    await DisplayAlert("Erro", "Não foi possível criar o jogo", "Ok");
                }
            }
            
            // The popup closes and the page reloads after a failed save as well as a successful
            // one; Close is not awaited, so the reload can start before the pop finishes.
            Close();
            Page.CarregarJogos(Modalidade);
        }

        /// <summary>
        /// A tap on the background closes the popup through the same Close path as the back button.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            Close();
            return false;
        }

        /// <summary>
        /// Any exception from PopPopupAsync is swallowed, and because the method is async void,
        /// callers cannot wait for it to finish.
        /// </summary>
        public async void Close()
        {
            try
            {
                await Navigation.PopPopupAsync();
            }
            catch (Exception) { }
        }
    }
}
