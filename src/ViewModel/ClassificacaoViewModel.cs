using System.Collections.Generic;
using System.Threading.Tasks;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class ClassificacaoViewModel
    {
        /// <summary>
        /// The standings in the server's order; the points go in TorcidaPercentual, the column the
        /// ranking list shows. Null on failure.
        /// </summary>
        public static async Task<List<Atletica>> GetClassificacao(Page _page)
        {
            var _resposta = await HttpsRequests<SimpleRequest, ClassificacaoResponse>.GetAsync(new SimpleRequest("classificacao.php"), null, false);
            if (_resposta?.Modalidades == null)
                return null;

            var _lista = new List<Atletica>();
            foreach (var _item in _resposta.Modalidades)
            {
                var _atletica = Atletica.GetAtletica(_item.Id.ToString());
                _atletica.Pontos = _item.Pontos;
                _atletica.Pos = _lista.Count + 1;
                _atletica.TorcidaPercentual = _item.Pontos.ToString();
                _lista.Add(_atletica);
            }
            return _lista;
        }
    }
}
