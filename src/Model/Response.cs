/*
 * Reply shapes: a version number, a text Ret (unlike the boolean Ret of CadastroResponse), and a
 * ranking list of id and percentage pairs.
 */
using System.Collections.Generic;

namespace BrimeVel.Model
{
    public class VersaoResponse
    {
        public int versao { get; set; }
    }

    public class SimpleResponse
    {
        public string Ret { get; set; }
    }

    public class RankingResponse
    {
        public List<ListRanking> ranking { get; set; }
    }

    public class ListRanking
    {
        /// <summary>
        /// id is text in the same form as the id strings that Atletica.GetAtletica matches, and
        /// percentual fits its _percentual parameter.
        /// </summary>
        public string id { get; set; }
        public string percentual { get; set; }
    }
}
