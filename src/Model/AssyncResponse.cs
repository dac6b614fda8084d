/*
 * Plain data classes with only public get/set properties and no behaviour. Nested types form small
 * trees, such as FacebookResponse holding a PictureResponse, which holds a Data with a url.
 * Several response types wrap a single list, such as festas, noticia, Jogos or Modalidades. The
 * types share no state and need no call order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrimeVel.Model
{
    public class LoginResponse
    {
        public string Ret { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays null and is not confused with zero.
        /// </summary>
        public int? ativo { get; set; }
        public string atletica { get; set; }
        public string usuario { get; set; }
        public string link { get; set; }
    }

    public class FacebookResponse
    {
        public string name { get; set; }
        /// <summary>
        /// The url is reached as picture.data.url, and any step may be null when unset, so each
        /// level needs a check before it is used.
        /// </summary>
        public PictureResponse picture { get; set; }
        public string email { get; set; }
        public string id { get; set; }
    }

    public class PictureResponse
    {
        public Data data { get; set; }
    }

    public class Data
    {
        public string url { get; set; }
    }

    public class FestasResponse
    {
        public List<FestaData> festas { get; set; }
    }

    public class FestaData
    {
        public string texto { get; set; }
        /// <summary>
        /// Kept as a raw string, so no date parsing or format check happens here.
        /// </summary>
        public string data { get; set; }
        public string localizacao { get; set; }
        public string linkcompra { get; set; }
        public string imagem { get; set; }
    }

    public class NoticiaResponse
    {
        public List<NoticiaInfo> noticia { get; set; }
    }

    public class NoticiaInfo
    {
        public string titulo { get; set; }
        public string noticia { get; set; }
        public string destino { get; set; }
        public string data { get; set; }
    }

    public class JogosResponse
    {
        public List<Jogo> Jogos { get; set; }
    }

    public class ModalidadeResponse
    {
        public List<Modalidade> Modalidades { get; set; }
    }

    /// <summary>
    /// Has the same shape as JogosResponse: one list of Jogo.
    /// </summary>
    public class CriacaoJogoResponse
    {
        public List<Jogo> Jogos { get; set; }
    }

    public class ClassificacaoResponse
    {
        /// <summary>
        /// The list holds Atletica items, not Modalidade items, even though the property has the
        /// same name as in ModalidadeResponse.
        /// </summary>
        public List<Atletica> Modalidades { get; set; }
    }
}
