/*
 * Sends a new account, uploading a picked photo along with it. On success the user's photo is
 * replaced by the link the server returns.
 */
using System.Threading.Tasks;
using BrimeVel.Model;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class CadastroViewModel
    {
        public static async Task<bool> SendCadastro(User _user, MediaFile _foto, Page _page)
        {
            // Name and email are the only fields checked here. A missing one stops before any
            // request and returns false.
            if (string.IsNullOrEmpty(_user.Nome) || string.IsNullOrEmpty(_user.Email))
            {
                await _page.DisplayAlert("Erro", "Preencha o nome e o email.", "Ok");
                return false;
            }

            // The photo the user already has (Facebook) goes as the link; a picked one is uploaded.
            var _resposta = await HttpsRequests<CadastroRequest, CadastroResponse>.GetAsync(new CadastroRequest(_user, _user.Foto), _foto, false);
            // In this answer Ret is a boolean, not the string "true" that the other answers
            // compare against.
            if (_resposta != null && _resposta.Ret)
            {
                _user.Foto = _resposta.link;
                return true;
            }
            await _page.DisplayAlert("Erro", "Não foi possível realizar o cadastro :(", "Ok");
            return false;
        }
    }
}
