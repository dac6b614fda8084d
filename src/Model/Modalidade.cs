/*
 * An id plus sport, modality name and gender labels, all as strings.
 */
namespace BrimeVel.Model
{
    public class Modalidade
    {
        public int Id { get; set; }
        public string Esporte { get; set; }
        public string NomeModalidade { get; set; }
        public string Genero { get; set; }
    }
}
