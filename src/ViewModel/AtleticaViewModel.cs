using System.Threading.Tasks;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class AtleticaViewModel
    {
        /// <summary>
        /// Records the user's association for the supporter ranking and keeps it in the session row.
        /// </summary>
        public static async Task SendAtletica(User _user, Page _page)
        {
            var _resposta = await HttpsRequests<CadastroAtleticaRequest, SimpleResponse>.GetAsync(new CadastroAtleticaRequest(_user.Email, _user.Inter.Id), null, false);
            if (_resposta != null && _resposta.Ret == "true")
            {
                using (var _dados = new AcessoDados())
                {
                    _dados.InsertAtletica(_user.Inter);
                }
            }
            else
            {
                await _page.DisplayAlert("Erro", "Não foi possível salvar sua atlética :(", "Ok");
            }
        }
    }
}
