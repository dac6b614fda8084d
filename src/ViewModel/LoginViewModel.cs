using System.Threading.Tasks;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class LoginViewModel
    {
        /// <summary>
        /// Returns the user filled from the server, or null when the login is refused.
        /// </summary>
        public static async Task<User> Logar(User _user, Page _page, TipoLogin _tipo)
        {
            var _resposta = await HttpsRequests<LoginRequest, LoginResponse>.GetAsync(new LoginRequest(_user, _tipo), null, false);
            if (_resposta == null || _resposta.Ret != "true")
                return null;

            _user.Nome = _resposta.usuario;
            _user.Foto = _resposta.link;
            if (_resposta.atletica != null)
                _user.Inter = Atletica.GetAtletica(_resposta.atletica);
            return _user;
        }
    }
}
