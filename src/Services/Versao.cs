/*
 * Asks the server for the current version and, when it reports a number above 4, shows an update
 * alert and marks the user's app as blocked.
 */
using BrimeVel.Model;
using BrimeVel.ViewModel;
using Xamarin.Forms;

namespace BrimeVel.Services
{
    class Versao
    {
        public static async void VerificarVersao(User _user, Page _page)
        {
            VersaoResponse _parse = await HttpsRequests<SimpleRequest, VersaoResponse>.GetAsync(new SimpleRequest("versao.php"), null, false); 
            if(_parse != null && _parse.versao > 4)
            {
                // This call is not awaited, so the flag is set without waiting for the alert to
                // close.
                MensagemAtualizacao(_page);
                _user.AppBloqueado = true;
            }
        }

        public static async void MensagemAtualizacao(Page _page)
        {
            await _page.DisplayAlert("Erro", "Uma nova versão está disponivel para download.", "Ok");
        }
    }
}
