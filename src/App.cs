/*
 * Picks the first screen from the locally stored session and holds the server addresses. Each
 * address can be overridden by an environment variable. When a stored configuration row exists,
 * the user's email, name, photo and association are copied from it and the events page opens.
 * Without one, the login page opens. Either page is wrapped in a navigation page with a green bar
 * and white text.
 */
using System;
using BrimeVel.Model;
using BrimeVel.View;
using Xamarin.Forms;

namespace BrimeVel
{
    public class App : Application
    {
        /// <summary>
        /// Base of every *.php action.
        /// </summary>
        public static readonly string Servidor = Configuracao("BRIMEVEL_SERVIDOR", "https://servidor.example/");
        public static readonly string Chat = Configuracao("BRIMEVEL_CHAT", "ws://chat.example:5006/");
        public static readonly string Facebook = Configuracao("BRIMEVEL_FACEBOOK", "https://www.facebook.com/");
        public static readonly string Graph = Configuracao("BRIMEVEL_GRAPH", "https://graph.facebook.com/");

        public App()
        {
            User _user = new User();
            Page _pagina;
            using (var _dados = new AcessoDados())
            {
                // A stored row means a session is open: the user goes straight to the events.
                var _config = _dados.GetConfig();
                if (_config == null)
                {
                    _pagina = new LoginPage(_user);
                }
                else
                {
                    _user.Email = _config.Email;
                    _user.Nome = _config.Nome;
                    _user.Foto = _config.fotoUrl;
                    // With IdAtletica -1 no association is looked up, so Inter keeps the null a
                    // new User starts with.
                    if (_config.IdAtletica != -1)
                        _user.Inter = Atletica.GetAtletica(_config.IdAtletica.ToString());
                    _pagina = new EventosPage(_user);
                }
            }
            MainPage = new NavigationPage(_pagina)
            {
                BarBackgroundColor = Color.FromHex("#4CAF50"),
                BarTextColor = Color.White
            };
        }

        /// <summary>
        /// An unset or empty variable falls back to _padrao. The static fields call this once, when
        /// App is first used, so later changes to the environment are not seen.
        /// </summary>
        static string Configuracao(string _nome, string _padrao)
        {
            var _valor = Environment.GetEnvironmentVariable(_nome);
            return string.IsNullOrEmpty(_valor) ? _padrao : _valor;
        }
    }
}
