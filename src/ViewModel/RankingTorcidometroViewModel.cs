using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    public class RankingTorcidometroViewModel
    {
        /// <summary>
        /// The associations in the server's order, each with its percentage; null on failure.
        /// </summary>
        public static async Task<List<Atletica>> GetRankingList(Page _page)
        {
            var _resposta = await HttpsRequests<RankingTorcidometroRequest, RankingResponse>.GetAsync(new RankingTorcidometroRequest(), null, false);
            return _resposta?.ranking?.Select(_item => Atletica.GetAtletica(_item.id, true, _item.percentual)).ToList();
        }
    }
}
