/*
 * Plain holder of five strings (text, date, location, purchase link, image), all set once through
 * the constructor; the date stays as text and is not parsed.
 */
namespace BrimeVel.Model
{
    class Festa
    {
        public string texto { get; set; }
        public string data { get; set; }
        public string localizacao { get; set; }
        public string linkcompra { get; set; }
        public string imagem { get; set; }

        public Festa(string _texto, string _data, string _localizacao, string _linkcompra, string _imagem)
        {
            texto = _texto;
            data = _data;
            localizacao = _localizacao;
            linkcompra = _linkcompra;
            imagem = _imagem;
        }
    }
}
