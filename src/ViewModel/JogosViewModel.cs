/*
 * Fetches games, either for viewing or for admin editing, and sends games that were created or
 * updated. Every list that comes back passes through PrepararExibicao. That step looks up both
 * associations by id in the local table and fills in their names and crests, plus two display
 * strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class JogosViewModel
    {
        /// <summary>
        /// The games of an association, in progress or finished; null when there are none.
        /// </summary>
        public static async Task<List<Jogo>> GetJogos(int _idAtletica, bool _emAndamento, Page _page)
        {
            var _resposta = await HttpsRequests<JogosRequest, JogosResponse>.GetAsync(new JogosRequest(_idAtletica, _emAndamento), null, false);
            // An empty list is treated like a failure, so callers get null both for "no games" and
            // for "no answer".
            if (_resposta?.Jogos == null || _resposta.Jogos.Count == 0)
                return null;
            return PrepararExibicao(_resposta.Jogos);
        }

        public static async Task<List<Jogo>> GetJogosAdmin(Modalidade _modalidade, Page _page)
        {
            var _resposta = await HttpsRequests<CriacaoJogosRequest, CriacaoJogoResponse>.GetAsync(new CriacaoJogosRequest(_modalidade.Id), null, false);
            // Unlike GetJogos, an empty admin list is returned as is rather than turned into null.
            return _resposta?.Jogos == null ? null : PrepararExibicao(_resposta.Jogos);
        }

        public static Task<bool> CreateJogoAdmin(Jogo _jogo, Page _page)
        {
            return EnviarJogo(_jogo, "criarjogo.php");
        }

        public static Task<bool> UpdateJogoAdmin(Jogo _jogo, Page _page)
        {
            return EnviarJogo(_jogo, "atualizarjogo.php");
        }

        /// <summary>
        /// Creating and updating differ only in the action name. The result is true only when Ret
        /// is the string "true".
        /// </summary>
        static async Task<bool> EnviarJogo(Jogo _jogo, string _action)
        {
            var _resposta = await HttpsRequests<JogosRequest, SimpleResponse>.GetAsync(new JogosRequest(_jogo, _action), null, false);
            return _resposta != null && _resposta.Ret == "true";
        }

        /// <summary>
        /// The server sends only ids; names, crests and the display texts come from here.
        /// </summary>
        static List<Jogo> PrepararExibicao(List<Jogo> _jogos)
        {
            foreach (var _jogo in _jogos)
            {
                var _desafiado = Atletica.GetAtletica(_jogo.id_desafiado.ToString());
                var _desafiante = Atletica.GetAtletica(_jogo.id_desafiante.ToString());
                _jogo.nome_desafiado = _desafiado.Nome;
                _jogo.foto_desafiado = _desafiado.Imagem;
                _jogo.nome_desafiante = _desafiante.Nome;
                _jogo.foto_desafiante = _desafiante.Imagem;
                // For example, esporte "Futsal" and modalidade "Masculino" give "Futsal -
                // Masculino".
                _jogo.esporteModalidade = _jogo.esporte + " - " + _jogo.modalidade;
                // A game with no date gives just " - " plus the place, because ?. yields null and
                // the concatenation treats null as empty. The "/" in the format is the current
                // culture's date separator.
                _jogo.data_local = _jogo.data_jogo?.ToString("dd/MM/yyyy HH:mm") + " - " + _jogo.local;
            }
            return _jogos;
        }
    }
}
