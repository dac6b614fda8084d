/*
 * Static catalogue of 40 athletic entries, each with a display name, an image file name,
 * background and text colours and a numeric Id. GetAtletica holds all the data: it matches either
 * the exact name or the Id written as decimal text, builds a fresh object, and falls back to the
 * Administração entry for anything else. GetAllItens builds the full list by calling GetAtletica
 * with each name. GetAllIds returns the Ids in the same order, so position i of one list matches
 * position i of the other. Every call creates new objects and nothing is cached or shared between
 * calls.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace BrimeVel.Model
{
    /// <summary>
    /// Mutable model. The ranking fields Pos, Pontos and Medalha are never set in this class and
    /// are left for the caller to fill.
    /// </summary>
    public class Atletica
    {
        public string Nome { get; set; }
        /// <summary>
        /// Picture file name, e.g. "AGR_B.png" for the small variant and "AGR.png" otherwise.
        /// </summary>
        public string Imagem { get; set; }
        /// <summary>
        /// Percentage kept as text. The factories default it to "0" unless a value is passed to
        /// GetAtletica.
        /// </summary>
        public string TorcidaPercentual { get; set; }
        public Color CorFundo { get; set; }
        public Color CorTexto { get; set; }
        /// <summary>
        /// Is -1 when built through the constructor without an id. Every GetAtletica result carries
        /// its positive catalogue id, which is not the list position: Agronomia is second in
        /// GetAllItens but has Id 5.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// These three properties are not assigned by the constructor or by any factory here, so
        /// they start as 0, 0.0 and null.
        /// </summary>
        public int Pos { get; set; }
        public double Pontos { get; set; }
        public string Medalha { get; set; }

        /// <summary>
        /// Sets only the name, image, colours, Id and percentage. The optional _id defaults to -1
        /// and _percentual to "0".
        /// </summary>
        public Atletica(string _nome, string _imagem, Color _corFundo, Color _corTexto, int _id = -1, string _percentual = "0")
        {
            Nome = _nome;
            Imagem = _imagem;
            CorFundo = _corFundo;
            CorTexto = _corTexto;
            Id = _id;
            TorcidaPercentual = _percentual;
        }

        /// <summary>
        /// Returns 40 new objects built through GetAtletica by name, so every entry gets its
        /// catalogue Id and a TorcidaPercentual of "0". The flag defaults to false here but to true
        /// in GetAtletica, so GetAllItens() yields the large image names such as "AGR.png".
        /// GetAllIds mirrors this order, so reordering, adding or removing an entry needs the same
        /// change there. Positions mentioned below count from 0.
        /// </summary>
        public static List<Atletica> GetAllItens(bool _imageSmall = false)
        {
            // Each name must match a case label exactly, including accents and casing such as the
            // lower-case "computação". Otherwise GetAtletica returns the Administração entry
            // instead, and that entry would then appear twice.
            return new List<Atletica>
            {
                 GetAtletica("Administração", _imageSmall),
                 GetAtletica("Agronomia", _imageSmall),
                 GetAtletica("Biomedicina", _imageSmall),
                 GetAtletica("Direito", _imageSmall),
                 GetAtletica("Educação Física", _imageSmall),
                 GetAtletica("Engenharia Civil", _imageSmall),
                 GetAtletica("Engenharia de Alimentos", _imageSmall),
                 GetAtletica("Engenharia da computação", _imageSmall),
                 GetAtletica("Engenharia Elétrica", _imageSmall),
                 GetAtletica("Medicina", _imageSmall),
                 GetAtletica("Medicina Veterinária", _imageSmall),
                 GetAtletica("Nutrição", _imageSmall),
                 GetAtletica("Química", _imageSmall),
                 GetAtletica("Unificada Computação", _imageSmall),
                 GetAtletica("Biologia", _imageSmall),
                 GetAtletica("Biotecnologia", _imageSmall),
                 GetAtletica("Ciências Ambientais", _imageSmall),
                 GetAtletica("Ciências Contábeis", _imageSmall),
                 GetAtletica("Ciências Econômicas", _imageSmall),
                 GetAtletica("Comunicação", _imageSmall),
                 GetAtletica("Ecologia", _imageSmall),
                 GetAtletica("Educação Física Catalão", _imageSmall),
                 GetAtletica("Enfermagem", _imageSmall),
                 GetAtletica("Engenharia Ambiental e Sanitária", _imageSmall),
                 GetAtletica("Engenharia de Produção", _imageSmall),
                 GetAtletica("Engenharia de Transportes", _imageSmall),
                 GetAtletica("Engenharia Florestal", _imageSmall),
                 GetAtletica("Engenharia Mecânica", _imageSmall),
                 GetAtletica("Engenharias Catalão", _imageSmall),
                 GetAtletica("Farmácia", _imageSmall),
                 GetAtletica("FAV", _imageSmall),
                 GetAtletica("Física", _imageSmall),
                 GetAtletica("Geografia", _imageSmall),
                 GetAtletica("Geologia", _imageSmall),
                 GetAtletica("Letras", _imageSmall),
                 GetAtletica("Matemática", _imageSmall),
                 GetAtletica("Odontologia", _imageSmall),
                 GetAtletica("Psicologia", _imageSmall),
                 GetAtletica("Relações Internacionais", _imageSmall),
                 GetAtletica("Zootecnia", _imageSmall),
            };
        }

        /// <summary>
        /// Ids of the 40 entries in the order of GetAllItens: position 0 is 8 (Administração),
        /// position 1 is 5 (Agronomia), position 39 is 15 (Zootecnia). The list is literal and not
        /// derived from GetAllItens, so the two must be edited together. Each value also appears as
        /// an id-text case label in GetAtletica.
        /// </summary>
        public static List<int> GetAllIds()
        { 
            return new List<int>
            {
                8, 5, 10, 43, 16, 9, 6, 7, 24, 39,
                12, 11, 26, 31, 30, 40, 19, 37, 34, 4,
                41, 44, 18, 14, 36, 35, 33, 27, 21, 32,
                13, 23, 20, 38, 22, 29, 25, 42, 17, 15,
            };
        }

        /// <summary>
        /// Builds a new entry from either its exact name or its Id as decimal text. For example,
        /// GetAtletica("7", false) and GetAtletica("Engenharia da computação", false) both give Id
        /// 7 with image "ECP.png", and a true _imageSmall selects the file with the _B suffix. Each
        /// constructor call passes "0", then the object initializer overwrites TorcidaPercentual
        /// with _percentual, because initializers run after the constructor. So GetAtletica("5",
        /// true, "12.5") yields Agronomia, "AGR_B.png" and "12.5".
        /// </summary>
        public static Atletica GetAtletica(string _nome, bool _imageSmall = true, string _percentual = "0")
        {
            // String switch matching is ordinal and case-sensitive, with no trimming, so
            // "agronomia", " 5" or "05" match no label. A null _nome also reaches default rather
            // than throwing.
            switch (_nome)
            {
                // Position 0 in GetAllItens and GetAllIds, Id 8. The default branch returns this
                // same entry.
                case "Administração":
                case "8":
                    return new Atletica(
                          "Administração",
                          _imageSmall ? "ADM.png" : "ADM.png",
                          Color.FromHex("#3F51B5"),
                          Color.White,
                          _id: 8,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 1, Id 5. The id text and the list position differ, so lists cannot be
                // indexed by Id.
                case "Agronomia":
                case "5":
                    return new Atletica(
                           "Agronomia",
                           _imageSmall ? "AGR_B.png" : "AGR.png",
                           Color.FromHex("#3F51B5"),
                           Color.White,
                           _id: 5,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 2, Id 10.
                case "Biomedicina":
                case "10":
                    return new Atletica(
                      "Biomedicina",
                      _imageSmall ? "BIO_B.png" : "BIO.png",
                      Color.FromHex("#212121"),
                      Color.White,
                      _id: 10,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 3, Id 43.
                case "Direito":
                case "43":
                    return new Atletica(
                            "Direito",
                            _imageSmall ? "DIR_B.png" : "DIR.png",
                            Color.FromHex("#D50000"),
                            Color.White,
                             _id: 43,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 4, Id 16. This is a separate entry from "Educação Física Catalão" (Id
                // 44), since matching is on the whole string.
                case "Educação Física":
                case "16":
                    return new Atletica(
                            "Educação Física",
                            _imageSmall ? "EDF_B.png" : "EDF.png",
                            Color.FromHex("#3F51B5"),
                            Color.White,
                             _id: 16,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 5, Id 9.
                case "Engenharia Civil":
                case "9":
                    return new Atletica(
                           "Engenharia Civil",
                           _imageSmall ? "ECV_B.png" : "ECV.png",
                           Color.FromHex("#F44336"),
                           Color.White,
                           _id: 9,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 6, Id 6. One of the few entries whose Id equals its position; the
                // others are Ids 7, 11 and 27.
                case "Engenharia de Alimentos":
                case "6":
                    return new Atletica(
                           "Engenharia de Alimentos",
                           _imageSmall ? "EAL_B.png" : "EAL.png",
                           Color.FromHex("#FFC107"),
                           Color.Black,
                           _id: 6,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 7, Id 7. The name label has a lower-case "computação", so "Engenharia
                // da Computação" falls to default.
                case "Engenharia da computação":
                case "7":
                    return new Atletica(
                             "Engenharia da computação",
                             _imageSmall ? "ECP_B.png" : "ECP.png",
                             Color.FromHex("#212121"),
                             Color.White,
                             _id: 7,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 8, Id 24.
                case "Engenharia Elétrica":
                case "24":
                    return new Atletica(
                             "Engenharia Elétrica",
                             _imageSmall ? "EEL_B.png" : "EEL.png",
                             Color.FromHex("#3F51B5"),
                             Color.White,
                             _id: 24,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 9, Id 39. Distinct from "Medicina Veterinária", which has its own
                // label.
                case "Medicina":
                case "39":
                    return new Atletica(
                      "Medicina",
                      _imageSmall ? "MED_B.png" : "MED.png",
                      Color.FromHex("#FF6D00"),
                      Color.Black,
                      _id: 39,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 10, Id 12.
                case "Medicina Veterinária":
                case "12":
                    return new Atletica(
                          "Medicina Veterinária",
                          _imageSmall ? "VET_B.png" : "VET.png",
                          Color.FromHex("#4CAF50"),
                          Color.Black,
                          _id: 12,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 11, Id 11.
                case "Nutrição":
                case "11":
                    return new Atletica(
                      "Nutrição",
                      _imageSmall ? "NUT_B.png" : "NUT.png",
                      Color.FromHex("#F50057"),
                      Color.Black,
                      _id: 11,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 12, Id 26.
                case "Química":
                case "26":
                    return new Atletica(
                         "Química",
                         _imageSmall ? "QUI_B.png" : "QUI.png",
                         Color.FromHex("#4CAF50"),
                         Color.Black,
                         _id: 26,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 13, Id 31.
                case "Unificada Computação":
                case "31":
                    return new Atletica(
                         "Unificada Computação",
                         _imageSmall ? "UNI_B.png" : "UNI.png",
                         Color.FromHex("#3F51B5"),
                         Color.White,
                         _id: 31,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 14, Id 30. The image prefix is BIL, while Biomedicina uses BIO and
                // Biotecnologia uses BIT.
                case "Biologia":
                case "30":
                    return new Atletica(
                         "Biologia",
                         _imageSmall ? "BIL_B.png" : "BIL.png",
                         Color.FromHex("#212121"),
                         Color.White,
                         _id: 30,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 15, Id 40.
                case "Biotecnologia":
                case "40":
                    return new Atletica(
                        "Biotecnologia",
                        _imageSmall ? "BIT_B.png" : "BIT.png",
                        Color.FromHex("#212121"),
                        Color.White,
                        _id: 40,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 16, Id 19.
                case "Ciências Ambientais":
                case "19":
                    return new Atletica(
                         "Ciências Ambientais",
                         _imageSmall ? "CIA_B.png" : "CIA.png",
                         Color.FromHex("#4CAF50"),
                         Color.Black,
                         _id: 19,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 17, Id 37.
                case "Ciências Contábeis":
                case "37":
                    return new Atletica(
                         "Ciências Contábeis",
                         _imageSmall ? "CIC_B.png" : "CIC.png",
                         Color.FromHex("#212121"),
                         Color.White,
                         _id: 37,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 18, Id 34.
                case "Ciências Econômicas":
                case "34":
                    return new Atletica(
                        "Ciências Econômicas",
                        _imageSmall ? "CIE_B.png" : "CIE.png",
                        Color.FromHex("#FFC107"),
                        Color.Black,
                        _id: 34,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 19, Id 4, the smallest id in the catalogue.
                case "Comunicação":
                case "4":
                    return new Atletica(
                        "Comunicação",
                        _imageSmall ? "COM_B.png" : "COM.png",
                        Color.FromHex("#4CAF50"),
                        Color.Black,
                        _id: 4,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 20, Id 41.
                case "Ecologia":
                case "41":
                    return new Atletica(
                        "Ecologia",
                        _imageSmall ? "ECO_B.png" : "ECO.png",
                        Color.FromHex("#F44336"),
                        Color.White,
                        _id: 41,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 21, Id 44, the largest id in the catalogue.
                case "Educação Física Catalão":
                case "44":
                    return new Atletica(
                            "Educação Física Catalão",
                            _imageSmall ? "EFC_B.png" : "EFC.png",
                            Color.FromHex("#FFC107"),
                            Color.Black,
                            _id: 44,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 22, Id 18.
                case "Enfermagem":
                case "18":
                    return new Atletica(
                            "Enfermagem",
                            _imageSmall ? "ENF_B.png" : "ENF.png",
                            Color.FromHex("#673AB7"),
                            Color.White,
                            _id: 18,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 23, Id 14.
                case "Engenharia Ambiental e Sanitária":
                case "14":
                    return new Atletica(
                          "Engenharia Ambiental e Sanitária",
                          _imageSmall ? "EAS_B.png" : "EAS.png",
                          Color.FromHex("#212121"),
                          Color.White,
                          _id: 14,
                         _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 24, Id 36.
                case "Engenharia de Produção":
                case "36":
                    return new Atletica(
                         "Engenharia de Produção",
                         _imageSmall ? "EPR_B.png" : "EPR.png",
                         Color.FromHex("#673AB7"),
                         Color.White,
                         _id: 36,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 25, Id 35.
                case "Engenharia de Transportes":
                case "35":
                    return new Atletica(
                        "Engenharia de Transportes",
                        _imageSmall ? "ETP_B.png" : "ETP.png",
                        Color.FromHex("#F44336"),
                        Color.White,
                        _id: 35,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 26, Id 33.
                case "Engenharia Florestal":
                case "33":
                    return new Atletica(
                         "Engenharia Florestal",
                         _imageSmall ? "EFL_B.png" : "EFL.png",
                         Color.FromHex("#4CAF50"),
                         Color.Black,
                         _id: 33,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 27, Id 27.
                case "Engenharia Mecânica":
                case "27":
                    return new Atletica(
                        "Engenharia Mecânica",
                        _imageSmall ? "EME_B.png" : "EME.png",
                        Color.FromHex("#F44336"),
                        Color.White,
                        _id: 27,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 28, Id 21. The plural "Engenharias" is separate from every singular
                // "Engenharia ..." label.
                case "Engenharias Catalão":
                case "21":
                    return new Atletica(
                        "Engenharias Catalão",
                        _imageSmall ? "ECT_B.png" : "ECT.png",
                        Color.FromHex("#212121"),
                        Color.White,
                        _id: 21,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 29, Id 32.
                case "Farmácia":
                case "32":
                    return new Atletica(
                         "Farmácia",
                         _imageSmall ? "FAR_B.png" : "FAR.png",
                         Color.FromHex("#4CAF50"),
                         Color.Black,
                         _id: 32,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 30, Id 13. The three-letter name is matched as it stands.
                case "FAV":
                case "13":
                    return new Atletica(
                        "FAV",
                        _imageSmall ? "FAV_B.png" : "FAV.png",
                        Color.FromHex("#212121"),
                        Color.White,
                        _id: 13,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 31, Id 23.
                case "Física":
                case "23":
                    return new Atletica(
                          "Física",
                          _imageSmall ? "FIS_B.png" : "FIS.png",
                          Color.FromHex("#212121"),
                          Color.White,
                          _id: 23,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 32, Id 20. Geologia (Id 38) is a different label despite the similar
                // name.
                case "Geografia":
                case "20":
                    return new Atletica(
                         "Geografia",
                         _imageSmall ? "GEO_B.png" : "GEO.png",
                         Color.FromHex("#F44336"),
                         Color.White,
                         _id: 20,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 33, Id 38.
                case "Geologia":
                case "38":
                    return new Atletica(
                            "Geologia",
                            _imageSmall ? "GEL_B.png" : "GEL.png",
                            Color.FromHex("#FF6D00"),
                            Color.Black,
                            _id: 38,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 34, Id 22.
                case "Letras":
                case "22":
                    return new Atletica(
                          "Letras",
                          _imageSmall ? "LET_B.png" : "LET.png",
                          Color.FromHex("#212121"),
                          Color.White,
                          _id: 22,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 35, Id 29.
                case "Matemática":
                case "29":
                    return new Atletica(
                         "Matemática",
                         _imageSmall ? "MAT_B.png" : "MAT.png",
                         Color.FromHex("#212121"),
                         Color.White,
                         _id: 29,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 36, Id 25.
                case "Odontologia":
                case "25":
                    return new Atletica(
                         "Odontologia",
                         _imageSmall ? "ODO_B.png" : "ODO.png",
                         Color.FromHex("#212121"),
                         Color.White,
                         _id: 25,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 37, Id 42.
                case "Psicologia":
                case "42":
                    return new Atletica(
                        "Psicologia",
                        _imageSmall ? "PSI_B.png" : "PSI.png",
                        Color.FromHex("#673AB7"),
                        Color.White,
                        _id: 42,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 38, Id 17.
                case "Relações Internacionais":
                case "17":
                    return new Atletica(
                         "Relações Internacionais",
                        _imageSmall ? "RIN_B.png" : "RIN.png",
                        Color.FromHex("#F44336"),
                        Color.White,
                        _id: 17,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Position 39, the last entry of both lists, Id 15.
                case "Zootecnia":
                case "15":
                    return new Atletica(
                        "Zootecnia",
                        _imageSmall ? "ZOO_B.png" : "ZOO.png",
                        Color.FromHex("#F44336"),
                        Color.White,
                        _id: 15,
                          _percentual: "0") { TorcidaPercentual = _percentual };
                // Any unmatched text yields a copy of the Administração entry with Id 8, including
                // null, an unknown id such as "99" or a misspelt name. So a lookup never returns
                // null or throws. A caller can tell a fallback from a real match only by comparing
                // the returned Id or Nome with what it asked for.
                default:
                    return new Atletica(
                          "Administração",
                          _imageSmall ? "ADM.png" : "ADM.png",
                          Color.FromHex("#3F51B5"),
                          Color.White,
                          _id: 8,
                          _percentual: "0") { TorcidaPercentual = _percentual };
            }
        }
    }
}
