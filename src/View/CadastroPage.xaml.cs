/*
 * A registration and profile form that collects a user's details, submits them with an optional
 * gallery photo, saves a local config record and then opens the events page. The constructor sets
 * everything up: it prefills the fields when the user already has a photo, attaches phone and CPF
 * formatting, and wires the submit tap, the photo tap and a chain of focus moves between the
 * fields. On submit, every field is copied into the same User object, and that object is passed to
 * CadastroViewModel.SendCadastro together with the chosen photo.
 */
using BrimeVel.Model;
using BrimeVel.Services;
using BrimeVel.ViewModel;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CadastroPage : ContentPage
    {
        /// <summary>
        /// Stays null until a gallery pick succeeds, and is passed to SendCadastro on submit.
        /// </summary>
        private MediaFile foto;

        public CadastroPage(User _user)
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "Voltar");

            // A non-null Foto marks an existing account, so the page prefills email and name,
            // hides the password section and shows that photo. Otherwise it shows the edit icon.
            if (_user.Foto != null)
            {
                entryEmail.Text = _user.Email;
                entryNome.Text = _user.Nome;
                stackSenha.IsVisible = false;
                circleImage.Source = _user.Foto;
            }
            else
                circleImage.Source = "edit_photo_icon.png";

            // Each handler writes formatted text back into its own entry on every change.
            entryCpf.TextChanged += EntryCpf_TextChanged;
            entryTelefone.TextChanged += EntryTelefone_TextChanged;

            TapGestureRecognizer tapButton = new TapGestureRecognizer();
            tapButton.Tapped += async (s, e) =>
            {
                // Disabling the frame blocks repeated taps while the send is pending. It is
                // re-enabled after the send whether or not it succeeded.
                frameCadastrar.IsEnabled = false;
                _user.Nome = entryNome.Text;
                _user.Telefone = entryTelefone.Text;
                _user.Cpf = entryCpf.Text;
                _user.Rg = entryRg.Text;
                // Gives the day first, then the month, then a four-digit year.
                _user.DataNascimento = datePickerData.Date.ToString("dd/MM/yyyy");
                // The password is copied even when its section is hidden.
                _user.Senha = entrySenha.Text;
                _user.Email = entryEmail.Text;

                if (await CadastroViewModel.SendCadastro(_user, foto, this))
                {
                    using (AcessoDados ad = new AcessoDados())
                    {
                        // IdAtletica falls back to -1 when the user has no Inter.
                        ad.InsertConfig(new ConfigDatabase() { Email = _user.Email, IdAtletica = _user.Inter != null ? _user.Inter.Id : -1, Nome = _user.Nome, fotoUrl = _user.Foto });
                    }

                   // Opens modally over this page, wrapped in a green navigation bar.
                   await Navigation.PushModalAsync(new NavigationPage(new EventosPage(_user)) { BarBackgroundColor = Color.FromHex("#4CAF50"), BarTextColor = Color.White });
                }
                frameCadastrar.IsEnabled = true;
            };
            frameCadastrar.GestureRecognizers.Add(tapButton);

            TapGestureRecognizer tapPhoto = new TapGestureRecognizer();
            tapPhoto.Tapped += async (s, e) =>
            {
                try
                {
                    // Once a photo is kept, later taps on the image do nothing.
                    if (foto == null)
                    {

                        // The check concerns gallery picking, even though the alert mentions the
                        // camera.
                        if (!CrossMedia.Current.IsPickPhotoSupported)
                        {
                            await DisplayAlert("Erro", "Câmera não disponível", "Ok");
                            return;
                        }
                        MediaFile file = await CrossMedia.Current.PickPhotoAsync();

                        // A cancelled pick returns null and leaves both the image and foto
                        // unchanged.
                        if (file == null)
                            return;

                        // The factory opens a new stream from the file each time the image loads
                        // it.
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
                    // After a failed pick the default photo becomes the user's link.
                    _user.Foto = "defaultuser.png";
                    circleImage.Source = _user.Foto;
                }
            };
            circleImage.GestureRecognizers.Add(tapPhoto);

            // Focus moves from name to date, RG, CPF, phone and email, then to password and the
            // submit frame.
            entryNome.Completed += (s, e) =>
            {
                datePickerData.Focus();
            };

            datePickerData.Unfocused += (s, e) =>
            {
                entryRg.Focus();
            };

            entryRg.Completed += (s, e) =>
            {
                entryCpf.Focus();
            };

            entryCpf.Completed += (s, e) =>
            {
                entryTelefone.Focus();
            };

            entryTelefone.Completed += (s, e) =>
            {
                // Skipped for an arriving account, whose password section is hidden.
                if (stackSenha.IsVisible)
                    entryEmail.Focus();
            };

            entryEmail.Completed += (s, e) =>
            {
                // For an existing account, focus stops here because the password entry is hidden.
                if (stackSenha.IsVisible)
                    entrySenha.Focus();
            };

            entrySenha.Completed += (s, e) =>
            {
                frameCadastrar.Focus();
            };
        }

        private void EntryTelefone_TextChanged(object sender, TextChangedEventArgs e)
        {
            entryTelefone.Text = Telefone.Format(entryTelefone.Text);
        }

        private void EntryCpf_TextChanged(object sender, TextChangedEventArgs e)
        {
            entryCpf.Text = CPF.Format(entryCpf.Text);
        }
    }
}
