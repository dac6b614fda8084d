/*
 * Turns raw or partly typed digits into the grouped 3.3.3-2 form, adding each separator only once
 * enough characters follow it.
 */
using System;

namespace BrimeVel.Services
{
    class CPF
    {
        public static string Format(string _cpf)
        {
            string _saida = "";
            // Existing dots and hyphens are removed first so the method can take its own output
            // again, e.g. "123.45" strips back to "12345".
            _cpf = _cpf.Replace(".", "").Replace("-", "");
            if (_cpf.Length > 11)
            {
                _cpf = _cpf.Substring(0, 11);
            }

            // Length is now 0 to 11, so the default branch is never taken; e.g. "1234567890"
            // becomes "123.456.789-0".
            switch (_cpf.Length)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    _saida = _cpf;
                    break;
                case 4:
                case 5:
                case 6:
                    _saida = _cpf.Substring(0, 3) + "." + _cpf.Substring(3);
                    break;
                case 7:
                case 8:
                case 9:
                    _saida = _cpf.Substring(0, 3) + "." + _cpf.Substring(3, 3) + "." + _cpf.Substring(6);
                    break;
                case 10:
                case 11:
                    _saida = _cpf.Substring(0, 3) + "." + _cpf.Substring(3, 3) + "." + _cpf.Substring(6, 3) + "-" + _cpf.Substring(9);
                    break;
                default:
                    break;
            }
            return _saida;
        }
    }
}
