/*
 * Fetches the news for one destination, sent as text, and maps each item's title, body and date
 * into a Noticia. A missing answer or a missing list gives null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class NoticiasViewModel
    {
        /// <summary>
        /// The news for _destino (-1 for all); null on failure.
        /// </summary>
        public static async Task<List<Noticia>> GetNoticias(Page _page, int _destino)
        {
            var _resposta = await HttpsRequests<NoticiaRequest, NoticiaResponse>.GetAsync(new NoticiaRequest(_destino.ToString()), null, false);
            return _resposta?.noticia?.Select(_item => new Noticia(_item.titulo, _item.noticia, _item.data)).ToList();
        }
    }
}
