// Substituto do web service do jogo: os métodos de WebService.asmx que o jogo chama, em loopback.
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using WebService;

// Runs a small ASP.NET app whose POST route /webservices/WebService.asmx/{metodo} reads the
// request form and answers with the results as an ArrayOfString XML of string elements. Every call
// runs under one lock and follows the same steps: it reads Dados.xml from the app folder, reads
// banco.xml from WEBSERVICE_DATA_PATH or WebServiceData (or starts a new Banco), dispatches on the
// method name, and then writes banco.xml back. An exception skips that write, so banco.xml stays
// as it was, and the answer is "Dados inválidos". Form payloads and list results are XML
// serialized with XmlSerializer, encrypted with AES in ECB mode under the Chave constant, and sent
// as Base64. Apart from account creation, login and the registration lists, every method first
// needs a user whose id and Identificador match the decrypted PersistentData.
Servidor.Cria(args).Run();

namespace WebService
{
    public static class Servidor
    {
        private const string Chave = "YOUR_32_CHARACTER_ENCRYPTION_KEY";
        private static readonly object _trava = new object();

        private static string ArquivoDados
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Dados.xml"); }
        }

        private static string ArquivoBanco
        {
            get
            {
                string pasta = Environment.GetEnvironmentVariable("WEBSERVICE_DATA_PATH") ?? "WebServiceData";
                Directory.CreateDirectory(pasta);
                return Path.Combine(pasta, "banco.xml");
            }
        }

        /// <summary>Monta o servidor; --urls diz onde ele ouve.</summary>
        public static WebApplication Cria(string[] args)
        {
            WebApplication app = WebApplication.CreateBuilder(args).Build();
            app.MapGet("/", () => "TotalQuiz WebService");
            app.MapPost("/webservices/WebService.asmx/{metodo}", async (string metodo, HttpRequest pedido) =>
            {
                IFormCollection form = await pedido.ReadFormAsync();
                string[] resposta;
                lock (_trava)
                {
                    try
                    {
                        resposta = Atende(metodo, form);
                    }
                    catch (Exception)
                    {
                        resposta = new[] { "Dados inválidos" };
                    }
                }
                XElement xml = new XElement("ArrayOfString", resposta.Select(r => new XElement("string", r)));
                return Results.Content(xml.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
            });
            return app;
        }

        private static string[] Atende(string metodo, IFormCollection form)
        {
            Dados dados = Le<Dados>(File.ReadAllText(ArquivoDados));
            Banco banco = File.Exists(ArquivoBanco) ? Le<Banco>(File.ReadAllText(ArquivoBanco)) : new Banco();
            string[] resposta = Metodo(metodo, form, dados, banco);
            File.WriteAllText(ArquivoBanco, Escreve(banco));
            return resposta;
        }

        private static string[] Metodo(string metodo, IFormCollection form, Dados dados, Banco banco)
        {
            switch (metodo)
            {
                case "CriaUsuario":
                    Usuario novo = Le<Usuario>(Decrypt(form["cadastro"]));
                    if (banco.Usuarios.Any(u => u.Email.Equals(novo.Email, StringComparison.OrdinalIgnoreCase)))
                        return new[] { "O e-mail já está cadastrado" };
                    novo.UsuarioId = banco.Usuarios.Count == 0 ? 1 : banco.Usuarios.Max(u => u.UsuarioId) + 1;
                    novo.Identificador = Guid.NewGuid().ToString("N");
                    banco.Usuarios.Add(novo);
                    return new[] { "OK", novo.UsuarioId.ToString(), novo.Identificador };
                case "VerificaLogin":
                    LoginData login = Le<LoginData>(Decrypt(form["data"]));
                    Usuario logado = banco.Usuarios.FirstOrDefault(u => u.Email.Equals(Decrypt(login.email), StringComparison.OrdinalIgnoreCase) && u.Senha == Decrypt(login.senha));
                    if (logado == null)
                        return new[] { "E-mail ou senha incorretos" };
                    return new[] { "OK", logado.UsuarioId.ToString(), logado.Identificador };
                case "PegaProfissoes":
                    return new[] { "OK", Encrypt(Escreve(dados.Profissoes)) };
                case "PegaPaises":
                    return new[] { "OK", Encrypt(Escreve(dados.Paises)) };
                case "PegaEstados":
                    return new[] { "OK", Encrypt(Escreve(dados.Estados)) };
                case "PegaCidades":
                    return new[] { "OK", Encrypt(Escreve(dados.Cidades)) };
            }

            PersistentData jogador = Le<PersistentData>(Decrypt(form["data"]));
            Usuario usuario = banco.Usuarios.FirstOrDefault(u => u.UsuarioId == jogador.UsuarioId && u.Identificador == jogador.Identificador);
            if (metodo == "GravaResultado")
                return new[] { GravaResultado(usuario, Le<LogPartida>(Decrypt(form["logEncrypted"])), dados, banco) };
            if (usuario == null)
                return new[] { "Usuário inválido" };
            Sessao sessao = banco.Sessoes.FirstOrDefault(s => s.UsuarioId == usuario.UsuarioId);
            List<PlacarCategoria> placares = banco.Placares.Where(p => p.UsuarioId == usuario.UsuarioId).ToList();

            switch (metodo)
            {
                case "VerificaUsuario":
                    return new[] { "OK" };
                case "PegaSessao":
                    banco.Sessoes.Remove(sessao);
                    sessao = new Sessao { UsuarioId = usuario.UsuarioId, SessaoId = Guid.NewGuid().ToString("N"), Atualizada = DateTime.UtcNow };
                    banco.Sessoes.Add(sessao);
                    return new[] { "OK", sessao.SessaoId };
                case "VerificaSessao":
                    if (sessao == null || sessao.SessaoId != jogador.SessaoId)
                        return new[] { "Sessão inválida" };
                    return new[] { File.GetLastWriteTimeUtc(ArquivoDados) > sessao.Atualizada ? "Update" : "OK" };
                case "AtualizaSessao":
                    if (sessao == null || sessao.SessaoId != jogador.SessaoId)
                        return new[] { "Sessão inválida" };
                    sessao.Atualizada = DateTime.UtcNow;
                    return new[] { "OK" };
                case "PegaCategorias":
                    return new[] { "OK", Encrypt(Escreve(dados.Categorias)) };
                case "PegaQuestoes":
                    int categoriaId = int.Parse(form["categoriaId"]);
                    return new[] { "OK", Encrypt(Escreve(dados.Questoes.Where(q => q.CategoriaId == categoriaId).ToList())) };
                case "PegaPlacarUsuario":
                    if (placares.Count == 0)
                        return new[] { "Empty" };
                    return new[] { "OK", Encrypt(Escreve(placares)) };
                case "AtualizaPlacarUsuario":
                    PlacarCategoriaList lista = Le<PlacarCategoriaList>(Decrypt(form["placarEncrypted"]));
                    banco.Placares.RemoveAll(p => p.UsuarioId == usuario.UsuarioId);
                    lista.lista.ForEach(p => p.UsuarioId = usuario.UsuarioId);
                    banco.Placares.AddRange(lista.lista);
                    return new[] { "OK" };
            }
            return new[] { "Método desconhecido: " + metodo };
        }

        /// <summary>"1": guardado; "0": o jogador não confere; "-1": categoria, questão ou resposta não conferem.</summary>
        private static string GravaResultado(Usuario usuario, LogPartida log, Dados dados, Banco banco)
        {
            if (usuario == null || log.PlayerId != usuario.UsuarioId)
                return "0";
            if (!dados.Categorias.Any(c => c.CategoriaId == log.CategoriaId))
                return "-1";
            for (int i = 0; i < log.QuestoesId.Length; i++)
            {
                Questao questao = dados.Questoes.FirstOrDefault(q => q.QuestaoId == log.QuestoesId[i]);
                if (questao == null || (log.RespostasId[i] != -1 && !questao.RespostaId.Contains(log.RespostasId[i])))
                    return "-1";
            }
            banco.Partidas.Add(log);
            PlacarCategoria placar = banco.Placares.FirstOrDefault(p => p.UsuarioId == usuario.UsuarioId && p.CategoriaId == log.CategoriaId);
            if (placar == null)
                banco.Placares.Add(new PlacarCategoria { UsuarioId = usuario.UsuarioId, CategoriaId = log.CategoriaId, Placar = log.TotalPontos });
            else
                placar.Placar = Math.Max(placar.Placar, log.TotalPontos);
            return "1";
        }

        private static string Encrypt(string texto)
        {
            using Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(Chave);
            return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(texto), PaddingMode.PKCS7));
        }

        private static string Decrypt(string texto)
        {
            using Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(Chave);
            return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(texto), PaddingMode.PKCS7));
        }

        private static string Escreve<T>(T obj)
        {
            StringWriter texto = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(texto, obj);
            return texto.ToString();
        }

        private static T Le<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }
    }
}
