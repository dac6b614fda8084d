/*
 * Outgoing request payloads. Each class implements IRequest and exposes an Action holding a server
 * script name, which the constructors fix ("acesso.php", "token.php", "consulta.php" and so on).
 * SimpleRequest and the copying JogosRequest constructor are the exceptions and take the name from
 * the caller. The other properties carry the inputs, mostly copied field by field from a User or a
 * Jogo at construction, so later changes to the source object are not reflected. Property names
 * mix casing (email, Email, id_atletica) and each is kept exactly as written.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace BrimeVel.Model
{
    /// <summary>
    /// For scripts that need no input beyond their name; the caller supplies Action directly.
    /// </summary>
    public class SimpleRequest : IRequest
    {
        public string Action { get; set; }

        public SimpleRequest(string _action)
        {
            Action = _action;
        }
    }

    public class LoginRequest : IRequest
    {
        public string Action { get; set; }
        public string email { get; set; }
        public string senha { get; set; }
        public string token { get; set; }
        public int tipo { get; set; }

        /// <summary>
        /// Copies email, password and token from the user. tipo becomes 2 for TipoLogin.Normal and
        /// 1 for every other TipoLogin value, so any new enum member would also be sent as 1.
        /// </summary>
        public LoginRequest(User _user, TipoLogin _tipo)
        {
            Action = "acesso.php";
            email = _user.Email;
            senha = _user.Senha;
            token = _user.Token;
            if (_tipo == TipoLogin.Normal)
                tipo = 2;
            else
                tipo = 1;

        }
    }

    public class TokenRequest : IRequest
    {
        public string Action { get;  set; }
        public string Email { get; set; }
        public string Token { get; set; }

        public TokenRequest(string _email, string _token)
        {
            Action = "token.php";
            Email = _email;
            Token = _token;
        }
    }

    class CadastroRequest : IRequest
    {
        public string Action { get; set; }
        public string email { get; set; }
        public string token { get; set; }
        public string senha { get; set; }
        public string nome { get; set; }
        public string cpf { get; set; }
        public string telefone { get; set; }
        public string rg { get; set; }
        public string tipo { get; set; }
        public string datanascimento { get; set; }
        public string link { get; set; }

        /// <summary>
        /// Copies the user's registration fields, with _link defaulting to null. tipo is text here,
        /// not an int as in LoginRequest.
        /// </summary>
        public CadastroRequest(User _user, string _link = null)
        {
            Action = "consulta.php";
            email = _user.Email;
            senha = _user.Senha;
            nome = _user.Nome;
            cpf = _user.Cpf;
            telefone = _user.Telefone;
            rg = _user.Rg;
            datanascimento = _user.DataNascimento;
            link = _link;
            token = _user.Token;

            // A null or empty password gives tipo "1", anything else gives "2". A password of only
            // spaces counts as present and gives "2".
            if (senha == "" || senha == null)
            {
                tipo = "1";
            }
            else
            {
                tipo = "2";
            }

        }
    }

    public class CadastroAtleticaRequest : IRequest
    {
        public string Action { get; set; }
        public string email { get; set; }
        public int id_atletica { get; set; }

        public CadastroAtleticaRequest(string _email, int _idAtletica)
        {
            email = _email;
            id_atletica = _idAtletica;
            Action =  "torcidometro.php";
        }
    }

    public class RankingTorcidometroRequest : IRequest
    {
        public string Action { get; set; }

        public RankingTorcidometroRequest()
        {
            this.Action = "ranking_torcidometro.php";
        }
    }

    public class FaleConoscoRequest : IRequest
    {
        public string Action { get; set; }
        public string email { get; set; }
        public string mensagem { get; set; }

        public FaleConoscoRequest(string _email, string _mensagem)
        {
            Action = "faleconosco.php";
            email = _email;
            mensagem = _mensagem;
        }
    }

    public class NoticiaRequest : IRequest
    {
        public string Action { get; set; }
        public string destino { get; set; }
        public NoticiaRequest(string _destino)
        {
            Action = "noticias.php";
            destino = _destino;
        }
    }

    public class PerfilRequest : IRequest
    {
        public string Action { get; set; }
        public string Email { get; set; }
        public string Nome { get; set; }
        public string DataNascimento { get; set; }
        public string Cpf { get; set; }
        public string Rg { get; set; }
        public string Telefone { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Numero { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Estado { get; set; }


        /// <summary>
        /// Full profile form: copies eleven profile fields plus Email from the user.
        /// </summary>
        public PerfilRequest(User _user)
        {
            Action = "perfil.php";
            Nome = _user.Nome;
            DataNascimento = _user.DataNascimento;
            Cpf = _user.Cpf;
            Rg = _user.Rg;
            Telefone = _user.Telefone;
            Endereco = _user.Endereco;
            Complemento = _user.Complemento;
            Numero = _user.Numero;
            Bairro = _user.Bairro;
            Cidade = _user.Cidade;
            Estado = _user.Estado;
            Email = _user.Email;
        }

        /// <summary>
        /// Email-only form: the other eleven profile properties stay null.
        /// </summary>
        public PerfilRequest(string _email)
        {
            Action = "perfil.php";
            Email = _email;
        }
    }

    /// <summary>
    /// Inherits every Jogo property, so one payload can carry a full game plus Action, id_atletica
    /// and tipo.
    /// </summary>
    public class JogosRequest : Jogo, IRequest
    {
        public string Action { get; set; }
        public int id_atletica { get; set; }
        public bool tipo { get; set; }
        /// <summary>
        /// Query form: only Action, id_atletica and tipo are set, with tipo taken from the
        /// _emAndamento flag. All inherited game fields keep their defaults (0 or null).
        /// </summary>
        public JogosRequest(int _id_atletica, bool _emAndamento)
        {
            Action = "jogos.php";
            id_atletica = _id_atletica;
            tipo = _emAndamento;
        }

        /// <summary>
        /// Copy form: Action comes from the caller and all 19 Jogo properties are copied one by
        /// one. A property added to Jogo must be added here too, or it stays at its default.
        /// id_atletica and tipo stay 0 and false.
        /// </summary>
        public JogosRequest(Jogo _jogo, string _action)
        {
            Action = _action;
            id_jogo = _jogo.id_jogo;
            genero = _jogo.genero;
            id_genero = _jogo.id_genero;
            modalidade = _jogo.modalidade;
            id_modalidade = _jogo.id_modalidade;
            esporte = _jogo.esporte;
            id_desafiado = _jogo.id_desafiado;
            id_desafiante = _jogo.id_desafiante;
            pontos_desafiante = _jogo.pontos_desafiante;
            pontos_desafiado = _jogo.pontos_desafiado;
            data_jogo = _jogo.data_jogo;
            local = _jogo.local;
            id_vencedora = _jogo.id_vencedora;
            esporteModalidade = _jogo.esporteModalidade;
            nome_desafiado = _jogo.nome_desafiado;
            nome_desafiante = _jogo.nome_desafiante;
            foto_desafiado = _jogo.foto_desafiado;
            foto_desafiante = _jogo.foto_desafiante;
            data_local = _jogo.data_local;
        }
    }

    public class CriacaoJogosRequest : IRequest
    {
        public string Action { get; set; }
        public int id_modalidade { get; set; }
        public int tipo_mensagem { get; set; }
        /// <summary>
        /// This constructor always sets tipo_mensagem to 0; only the modality id varies.
        /// </summary>
        public CriacaoJogosRequest(int _id_modalidade)
        {
            Action = "criacaojogos.php";
            tipo_mensagem = 0;
            id_modalidade = _id_modalidade;
        }
    }
}
