/*
 * Loads a User's profile into an edit form and writes edits back to it. Each time the page
 * appears, it asks PerfilViewModel.GetPerfil to fill the User it was given, copies that User's
 * fields into the controls, and colours the update button from User.Inter. Saving checks the
 * required fields, copies the form back into the same User object, and passes it with any picked
 * photo and the MenuPage to PerfilViewModel.SetPerfil. The foto field carries the photo picked in
 * AtualizarFoto until that save. CPF and phone entries are reformatted as they are typed.
 */
using System;
using BrimeVel.Model;
using BrimeVel.Services;
using BrimeVel.ViewModel;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerfilPage : ContentPage
    {
        private User User;
        /// <summary>
        /// Stays null until a photo is picked, and SetPerfil receives it as is, so a save without a
        /// new photo passes null.
        /// </summary>
        private MediaFile foto;
        private MenuPage Menu;
		public PerfilPage(User _user, MenuPage _menu)
		{
			InitializeComponent();
            User = _user;
            Menu = _menu; 
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarPerfil();
            frameAtualizar.BackgroundColor = User.Inter.CorFundo;
            labelAtualizar.TextColor = User.Inter.CorTexto;
            entryCpf.TextChanged += EntryCpf_TextChanged;
            entryTelefone.TextChanged += EntryTelefone_TextChanged;
        }

        private async void CarregarPerfil()
        {
            // The User's fields are read only after GetPerfil reports success, so a failed load
            // leaves the form as it was.
            var result = await PerfilViewModel.GetPerfil(User, this);
            if (result)
            {
                circleImage.Source = User.Foto;
                entryNome.Text = User.Nome;
                // Expects the same date text that AtualizarPerfil writes, for example
                // "1990-03-05".
                datePickerData.Date = DateTime.Parse(User.DataNascimento);
                entryRg.Text = User.Rg;
                entryCpf.Text = User.Cpf;
                entryTelefone.Text = User.Telefone;
                entryEndereco.Text = User.Endereco;
                entryComplemento.Text = User.Complemento;
                entryNumero.Text = User.Numero;
                entryBairro.Text = User.Bairro;
                entryCidade.Text = User.Cidade;
                // IndexOf gives -1 when the stored state is not one of the picker items, which
                // leaves nothing selected, and Validador then blocks saving until a state is
                // chosen.
                PickerEstado.SelectedIndex = (PickerEstado.Items.IndexOf(User.Estado));
            }
        }

        async void AtualizarPerfil(object sender, EventArgs e)
        {
            if (Validador())
            {
                User.Nome = entryNome.Text;
                User.DataNascimento = datePickerData.Date.ToString("yyyy-MM-dd");
                User.Rg = entryRg.Text;
                User.Cpf = entryCpf.Text;
                User.Telefone = entryTelefone.Text;
                User.Endereco = entryEndereco.Text;
                User.Complemento = entryComplemento.Text;
                User.Numero = entryNumero.Text;
                User.Bairro = entryBairro.Text;
                User.Cidade = entryCidade.Text;
                // Validador has already made sure SelectedIndex is not -1, so this index is in
                // range.
                User.Estado = PickerEstado.Items[PickerEstado.SelectedIndex];
                PerfilViewModel.SetPerfil(User, this, foto, Menu);
            }
            else
            {
                await DisplayAlert("Erro", "Complete o formulário.", "Ok");
            }
        }

        /// <summary>
        /// Returns true only when name, phone, address, complement, number, neighbourhood and city
        /// all have non-empty text and a state is selected.
        /// </summary>
        private bool Validador()
        {
            if (entryNome.Text != null && entryNome.Text != "")
            {
                if ((entryTelefone.Text != null && entryTelefone.Text != "")
                && (entryEndereco.Text != null && entryEndereco.Text != "")
                && (entryComplemento.Text != null && entryComplemento.Text != "")
                && (entryNumero.Text != null && entryNumero.Text != "")
                && (entryBairro.Text != null && entryBairro.Text != "")
                && (entryCidade.Text != null && entryCidade.Text != "")
                && PickerEstado.SelectedIndex != -1)
                {
                    return true;
                }
            }
            return false;
        }

        private void EntryTelefone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Replaces the typed text with its formatted form on every change.
            entryTelefone.Text = Telefone.Format(entryTelefone.Text);
        }

        private void EntryCpf_TextChanged(object sender, TextChangedEventArgs e)
        {
            entryCpf.Text = CPF.Format(entryCpf.Text);
        }

        private async void AtualizarFoto(object sender, EventArgs e)
        {
            try
            {
                // A photo is picked only while none is held, so once one is chosen, later taps do
                // nothing.
                if (foto == null)
                {
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Erro", "Câmera não disponível", "Ok");
                        return;
                    }
                    var file = await CrossMedia.Current.PickPhotoAsync();

                    if (file is null)
                        return;

                    // The factory calls GetStream each time the image source is loaded.
                    circleImage.Source = ImageSource.FromStream(() =>
                    {
                        return file.GetStream();
                    });
                    foto = file;
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Erro", "Não foi possível selecionar uma foto :(", "Ok");
                // Any failure while picking also sets the User's photo to the default image, not
                // just the preview.
                User.Foto = "defaultuser.png";
                circleImage.Source = User.Foto;
            }
        }
    }
}
