/*
 * Decides whether a chat message contains blocked words by normalizing it through a fixed chain
 * (lowercase, strip accents, map look-alike digits and symbols to letters, collapse doubled
 * vowels) and then testing substrings and whole-word regexes. VerificarMensagem is the public
 * entry point, and the three helpers are plain string transforms whose order matters.
 */
using System;
using System.Text.RegularExpressions;

namespace BrimeVel.Services
{
    class FiltroDeMensagem
    {
        public static bool VerificarMensagem(string _msg)
        {
            // Lowercasing comes first because the accent table below lists only lowercase forms,
            // so an uppercase "Á" would otherwise pass unchanged.
            _msg = _msg.ToLower();
            _msg = RetirarAcentos(_msg);
            _msg = SimbolosPorLetras(_msg);
            // Doubled vowels are collapsed after the symbol mapping, so a mapped digit next to a
            // real letter is also caught, e.g. "p00ta" becomes "poota" and then "pota".
            _msg = LetrasRepetidas(_msg);
            // Most terms match as plain substrings, so they also hit inside longer words; the
            // short ones use \b regex boundaries and match only as standalone words, e.g. "cu"
            // alone but not inside "curso". Any single hit makes the method return true.
            if (_msg.Contains("agasalhador de croquete")
            || _msg.Contains("arrombada")
            || _msg.Contains("arrombado")
            || _msg.Contains("baitola")
            || _msg.Contains("buceta")
            || _msg.Contains("cacete")
            || _msg.Contains("cacetinho")
            || _msg.Contains("caralho de asa")
            || _msg.Contains("chupador de rola")
            || Regex.IsMatch(_msg, @"\bcu\b")
            || _msg.Contains("cuzao")
            || _msg.Contains("degustador de caralhos")
            || _msg.Contains("filha da puta")
            || _msg.Contains("foda-se")
            || _msg.Contains("foder")
            || _msg.Contains("fuder")
            || _msg.Contains("fdp")
            || _msg.Contains("giromba")
            || _msg.Contains("idiota")
            || _msg.Contains("merda")
            || _msg.Contains("arrombada")
            || _msg.Contains("otaria")
            || _msg.Contains("otario")
            || _msg.Contains("paquita do capeta")
            || Regex.IsMatch(_msg, @"\bpau\b")
            || _msg.Contains("piranha")
            || _msg.Contains("piroca")
            || _msg.Contains("puta")
            || _msg.Contains("saco de lixo de peruca")
            || _msg.Contains("vadia")
            || _msg.Contains("vagabunda")
            || _msg.Contains("vagabundo")
            || _msg.Contains("viado")
            || _msg.Contains("xavasca")
            || _msg.Contains("viadinho")
            || _msg.Contains("peitudinha")
            || _msg.Contains("peituda")
            || Regex.IsMatch(_msg, @"\brola\b")
            || _msg.Contains("bunduda")
            || _msg.Contains("cuzona")
            || _msg.Contains("caralho")
            || _msg.Contains("penis")
            || _msg.Contains("vagina")
            || _msg.Contains("desgracado")
            || _msg.Contains("boquete")
            || _msg.Contains("sexo"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the listed lowercase vowels and ç are mapped; other marks such as ü pass through
        /// unchanged.
        /// </summary>
        static string RetirarAcentos(string _msg)
        {
            return _msg.Replace("á", "a")
                .Replace("à", "a")
                .Replace("ã", "a")
                .Replace("â", "a")
                .Replace("é", "e")
                .Replace("è", "e")
                .Replace("ç", "c")
                .Replace("ê", "e")
                .Replace("í", "i")
                .Replace("ì", "i")
                .Replace("î", "i")
                .Replace("ó", "o")
                .Replace("ò", "o")
                .Replace("õ", "o")
                .Replace("ô", "o")
                .Replace("ú", "u")
                .Replace("ù", "u")
                .Replace("û", "u");
        }

        static string SimbolosPorLetras(string _msg)
        {
            // Digits and @ become letters, and the multi-character sequences are matched
            // literally; e.g. "p1r0c4" becomes "piroca".
            return _msg.Replace("0", "o")
            .Replace("4", "a")
            .Replace("@", "a")
            .Replace("1", "i")
            .Replace("3", "e")
            .Replace("|\\|", "n")
            .Replace("|/\\|", "w");
        }

        static string LetrasRepetidas(string _msg)
        {
            // Each Replace is a single left-to-right pass, so "merdaa" becomes "merda" while "aaa"
            // becomes "aa".
            return _msg.Replace("aa", "a")
            .Replace("ee", "e")
            .Replace("ii", "i")
            .Replace("oo", "o")
            .Replace("uu", "u");
        }
    }
}
