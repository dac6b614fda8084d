/*
 * Reads and writes the user's profile on the server. GetPerfil copies the returned fields onto the
 * shared user object in place, so every page holding that object sees them. SetPerfil sends the
 * whole user with an optional new photo. When a new link comes back, it updates both the user and
 * the menu's picture.
 */
using System.Threading.Tasks;
using BrimeVel.Model;
using BrimeVel.View;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class PerfilViewModel
    {
        /// <summary>
        /// Fills the user with the stored profile; false when it can't be loaded.
        /// </summary>
        public static async Task<bool> GetPerfil(User _user, Page _page)
        {
            // The profile arrives in User's own shape, and only the personal fields below are
            // copied. Email, Senha, Token, Inter, AppBloqueado and WebSocket keep their current
            // values.
            var _perfil = await HttpsRequests<PerfilRequest, User>.GetAsync(new PerfilRequest(_user.Email), null, false);
            if (_perfil == null)
                return false;

            _user.Nome = _perfil.Nome;
            _user.DataNascimento = _perfil.DataNascimento;
            _user.Cpf = _perfil.Cpf;
            _user.Rg = _perfil.Rg;
            _user.Telefone = _perfil.Telefone;
            _user.Endereco = _perfil.Endereco;
            _user.Complemento = _perfil.Complemento;
            _user.Numero = _perfil.Numero;
            _user.Bairro = _perfil.Bairro;
            _user.Cidade = _perfil.Cidade;
            _user.Estado = _perfil.Estado;
            _user.Foto = _perfil.Foto;
            return true;
        }

        public static async Task SetPerfil(User _user, Page _page, MediaFile _foto, MenuPage _menu)
        {
            var _resposta = await HttpsRequests<PerfilRequest, CadastroResponse>.GetAsync(new PerfilRequest(_user), _foto, false);
            // Ret is a boolean in this answer. Without a new link, the photo and the menu are left
            // unchanged.
            if (_resposta != null && _resposta.Ret)
            {
                // A link comes back when a new photo was sent.
                if (!string.IsNullOrEmpty(_resposta.link))
                {
                    _user.Foto = _resposta.link;
                    _menu.AtualizarFoto(_resposta.link);
                }
                await _page.DisplayAlert("Sucesso", "Perfil atualizado com sucesso.", "Ok");
            }
            else
            {
                await _page.DisplayAlert("Erro", "Não foi possível atualizar o perfil :(", "Ok");
            }
        }
    }
}
