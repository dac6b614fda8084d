/*
 * Title, text and date strings for one news item, all set by the constructor; the date stays as
 * text.
 */
namespace BrimeVel.Model
{
    public class Noticia
    {
        public string Titulo { get; set; }
        public string Texto { get; set; }
        public string Data { get; set; }

        public Noticia(string _titulo, string _texto, string _data)
        {
            Titulo = _titulo;
            Texto = _texto;
            Data = _data;
        }
    }
}
