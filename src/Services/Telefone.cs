/*
 * Formats a partly typed phone number into (DD)NNNNN-NNNN as characters are added, stripping
 * earlier parentheses and hyphens first so the method can be run again on its own output.
 */
using System;

namespace BrimeVel.Services
{
    class Telefone
    {
        public static string Format(string _telefone)
        {
            string _saida = "";
            _telefone = _telefone.Replace("(", "").Replace(")", "").Replace("-", "");
            if (_telefone.Length > 11)
            {
                _telefone = _telefone.Substring(0, 11);
            }

            // After truncation the length is 0 to 11; e.g. "11987654321" gives "(11)98765-4321",
            // "119876" gives "(11)9876" and "11987654" gives "(11)98765-4".
            switch (_telefone.Length)
            {
                case 0:
                    _saida = _telefone;
                    break;
                case 1:
                case 2:
                    _saida = "(" + _telefone;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    _saida = "(" + _telefone.Substring(0, 2) + ")" + _telefone.Substring(2);
                    break;
                case 8:
                case 9:
                case 10:
                case 11:
                    _saida = "(" + _telefone.Substring(0, 2) + ")" + _telefone.Substring(2, 5) + "-" + _telefone.Substring(7);
                    break;
                default:
                    break;
            }
            return _saida;
        }
    }
}
