/*
 * Fetches the list of modalities from modalidades.php. It returns null when there is no answer or
 * the answer has no list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class ModalidadesViewModel
    {
        public static async Task<List<Modalidade>> GetModalidades(Page _page)
        {
            var _resposta = await HttpsRequests<SimpleRequest, ModalidadeResponse>.GetAsync(new SimpleRequest("modalidades.php"), null, false);
            return _resposta?.Modalidades;
        }
    }
}
