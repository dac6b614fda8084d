/*
 * Checks the app's pieces without the UI: the local database helpers, the CPF and phone
 * formatters, the chat offence filter, the association table and the HTTP helper against the
 * shared server. xUnit creates a new instance for each test, so the constructor gives every test
 * an empty SQLite file.
 */
using System.Linq;
using BrimeVel.Model;
using BrimeVel.Services;
using BrimeVel.ViewModel;
using Xunit;

namespace BrimeVel.Tests
{
    public class RegrasTests
    {
        public RegrasTests()
        {
            Ambiente.NovoBanco();
        }

        [Fact]
        public void Sessao_e_termos_de_uso_no_banco()
        {
            // With no stored session, GetTermoAceito is still true. A config saved with terms
            // version 2 reads as not accepted and outdated until UpdateVersaoTermoUso runs.
            // InsertAtletica then replaces the -1 association with 44, and Logout removes the
            // config.
            Assert.Null(Ambiente.NoBanco(d => d.GetConfig()));
            Assert.True(Ambiente.NoBanco(d => d.GetTermoAceito()));
            Ambiente.NoBanco(d => { d.InsertConfig(new ConfigDatabase { Email = "a@mail.example", IdAtletica = -1, VersaoTermoDeUso = 2 }); return 0; });
            Assert.False(Ambiente.NoBanco(d => d.GetTermoAceito()));
            Assert.True(Ambiente.NoBanco(d => d.VersaoDiferenteTermoUso()));
            Ambiente.NoBanco(d => { d.UpdateVersaoTermoUso(); d.InsertAtletica(Atletica.GetAtletica("44")); return 0; });
            var config = Ambiente.NoBanco(d => d.GetConfig());
            Assert.True(config.TermoAceito);
            Assert.False(Ambiente.NoBanco(d => d.VersaoDiferenteTermoUso()));
            Assert.Equal(44, config.IdAtletica);
            Ambiente.NoBanco(d => { d.Logout(); return 0; });
            Assert.Null(Ambiente.NoBanco(d => d.GetConfig()));
        }

        [Fact]
        public void Chat_guarda_as_ultimas_50_mensagens_e_os_likes()
        {
            Ambiente.NoBanco(d =>
            {
                // Stores 120 messages, the even ids in Geral (60 of them) and the odd ids in
                // Medicina.
                for (int id = 1; id <= 120; id++)
                    d.InsertMessage(new MessageChatDatabase(new Mensagem("m" + id, MensagemTipo.message, "A", false, "a@mail.example", id, 16, "", "10:00", 0, ""), id % 2 == 0 ? "Geral" : "Medicina"));
                // The last id saved wins even when it is lower: 120 and then 118 leaves 118.
                d.RefreshLastIdChat("Geral", 120);
                d.RefreshLastIdChat("Geral", 118);
                // The two like counts for message 120 add up to the 5 checked below. SetLike marks
                // 118 as liked by this user.
                d.InsertLike(120, 3, false);
                d.InsertLike(120, 2, true);
                d.SetLike(118);
                return 0;
            });
            var geral = Ambiente.NoBanco(d => d.GetChat("Geral"));
            // GetChat keeps only the 50 newest messages, the even ids 22 through 120, which is
            // Range(11, 50) times 2. CountChat still counts all 60, and a room never written gives
            // a last id of 0.
            Assert.Equal(Enumerable.Range(11, 50).Select(n => n * 2), geral.Select(m => m.Id));
            Assert.Equal(60, Ambiente.NoBanco(d => d.CountChat("Geral")));
            Assert.Equal(118, Ambiente.NoBanco(d => d.GetLastIdChat("Geral")));
            Assert.Equal(0, Ambiente.NoBanco(d => d.GetLastIdChat("Direito")));
            Assert.Equal(5, geral.Last().Likes);
            Assert.True(geral.Single(m => m.Id == 118).IsLiked);
        }

        [Fact]
        public void Cpf_e_telefone_formatados_enquanto_se_digita()
        {
            // Formatting is applied while the user types. Digits past the 11th are dropped
            // ("123456789012345" gives "123.456.789-01"), and input that is already formatted
            // comes back unchanged. The phone formatter keeps 11 digits in the same way.
            Assert.Equal("123", CPF.Format("123"));
            Assert.Equal("123.45", CPF.Format("12345"));
            Assert.Equal("123.456.78", CPF.Format("12345678"));
            Assert.Equal("123.456.789-01", CPF.Format("123456789012345"));
            Assert.Equal("123.456.789-01", CPF.Format("123.456.789-01"));
            Assert.Equal("(6", Telefone.Format("6"));
            Assert.Equal("(62)9", Telefone.Format("629"));
            Assert.Equal("(62)99999-1234", Telefone.Format("629999912345"));
            Assert.Equal("(62)99999-1234", Telefone.Format("(62)99999-1234"));
        }

        [Fact]
        public void Filtro_recusa_ofensas_disfarcadas()
        {
            // The filter catches upper case, letters swapped for digits or symbols, accented words
            // and doubled letters, and lets an ordinary greeting through.
            Assert.True(FiltroDeMensagem.VerificarMensagem("Seu IDIOTA"));
            Assert.True(FiltroDeMensagem.VerificarMensagem("que m3rd@"));
            Assert.True(FiltroDeMensagem.VerificarMensagem("desgraçado"));
            Assert.True(FiltroDeMensagem.VerificarMensagem("viaado"));
            Assert.False(FiltroDeMensagem.VerificarMensagem("Bom dia, pessoal!"));
        }

        [Fact]
        public void Atletica_por_nome_e_por_id_segue_GetAllIds()
        {
            // GetAllItens lists the associations in GetAllIds order, and each id looks up to
            // itself. The three-argument call finds an association by name and carries the
            // percentage. An unknown name falls back to id 8.
            var ids = Atletica.GetAllIds();
            Assert.Equal(ids, Atletica.GetAllItens().Select(a => a.Id));
            Assert.All(ids, id => Assert.Equal(id, Atletica.GetAtletica(id.ToString()).Id));
            Assert.Equal("Educação Física Catalão", Atletica.GetAtletica("44").Nome);
            Assert.Equal("50", Atletica.GetAtletica("Direito", true, "50").TorcidaPercentual);
            Assert.Equal(8, Atletica.GetAtletica("desconhecida").Id);
        }

        [Fact]
        public void HttpsRequests_posta_json_e_da_null_na_falha()
        {
            // The calls with false pass an action name and the calls with true pass a full URL. A
            // missing action, a refused port and a non-JSON reply each give null instead of an
            // exception.
            var noticias = HttpsRequests<NoticiaRequest, NoticiaResponse>.GetAsync(new NoticiaRequest("1"), null, false).Result;
            Assert.Equal("Inscrições abertas", noticias.noticia.Single().titulo);
            Assert.Null(HttpsRequests<SimpleRequest, VersaoResponse>.GetAsync(new SimpleRequest("inexistente.php"), null, false).Result);
            Assert.Null(HttpsRequests<SimpleRequest, VersaoResponse>.GetAsync(new SimpleRequest("http://127.0.0.1:1/"), null, true).Result);
            Assert.Null(HttpsRequests<SimpleRequest, VersaoResponse>.GetAsync(new SimpleRequest(Ambiente.Servidor + "fotos/nada.png"), null, true).Result);
        }
    }
}
