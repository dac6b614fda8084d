using Xunit;
namespace BrimeVel.Tests {
public class Depurar {
  [Fact] public void D() {
    Ambiente.NovoBanco();
    var t2 = Ambiente.NovaTela();
    System.IO.File.WriteAllText("/tmp/dbg.txt", t2.Executar("tap USAR O FACEBOOK"));
    var tela = Ambiente.Logado("admin1@mail.example", 16);
    var s = tela.Executar("tap imageInter") + tela.Executar("menu") + tela.Executar("tap (ADM) modalidades")+ tela.Executar("tap Basquete 3x3")+ tela.Executar("tap Criar Jogo");
    System.IO.File.AppendAllText("/tmp/dbg.txt", "\n#####\n" +s);
  }
}}
