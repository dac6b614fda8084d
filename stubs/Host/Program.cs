// Stand-in for the phone platform: starts the app and gives a text shell on standard input.
using System;
using System.Text;

namespace BrimeVel.Host
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            var _tela = new Tela(() => new App());
            Console.Write(_tela.Executar("show"));
            string _linha;
            while ((_linha = Console.ReadLine()) != null && _linha.Trim() != "quit")
            {
                Console.WriteLine("> " + _linha);
                Console.Write(_tela.Executar(_linha));
            }
        }
    }
}
