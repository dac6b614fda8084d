/*
 * Flat record of a game between two athletic ids, desafiante and desafiado, holding their points,
 * names and photos. It also holds sport, modality and gender labels with their ids, an optional
 * date, a place and an optional winner id.
 */
using System;

namespace BrimeVel.Model
{
    public class Jogo
    {
        public int id_jogo { get; set; }
        public string genero { get; set; }
        public int id_genero { get; set; }
        public string modalidade { get; set; }
        public int id_modalidade { get; set; }
        public string esporte { get; set; }
        public int id_desafiado { get; set; }
        public int id_desafiante { get; set; }
        public int pontos_desafiante { get; set; }
        public int pontos_desafiado { get; set; }
        /// <summary>
        /// Null when no date is set.
        /// </summary>
        public DateTime? data_jogo { get; set; }
        public string local { get; set; }
        /// <summary>
        /// Null means no winner id is recorded.
        /// </summary>
        public int? id_vencedora { get; set; }
        public string esporteModalidade { get; set; }
        public string nome_desafiado { get; set; }
        public string nome_desafiante { get; set; }
        public string foto_desafiado { get; set; }
        public string foto_desafiante { get; set; }
        public string data_local { get; set; }

        public Jogo() { }
    }
}
