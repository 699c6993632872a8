/*
 * xUnit tests of the game's start-up path, each on a new Jogo. Most tests register and log in a
 * player with NovoJogador, then reload the scene with Inicia to act as a fresh launch. They run
 * frames until a named screen object is active and then check screens, the captured console log,
 * GameController state and the server's banco.xml. MudaNoBanco edits the server's stored session
 * between the two launches, which forces the stale-session and expired-session cases.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using V_Lib;
using Xunit;

public class InicioTestes
{
    /// <summary>
    /// Single throws unless the element occurs exactly once, so this works only while banco.xml
    /// holds one session; with one registered player there is exactly one Sessao.
    /// </summary>
    private static void MudaNoBanco(Jogo jogo, string campo, string valor)
    {
        XDocument banco = XDocument.Parse(File.ReadAllText(jogo.Banco));
        banco.Descendants(campo).Single().Value = valor;
        File.WriteAllText(jogo.Banco, banco.ToString());
    }

    [Fact]
    public void ComLoginGuardadoOInicioChegaAoMenuComOsPlacares()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();

        jogo.Inicia();
        jogo.Ate(() => jogo.Ativo("MainMenu"));

        Assert.False(jogo.Ativo("Login"));
        Assert.Equal(new[] { 1, 3 }, jogo.Gc.PlacarUsuarioCategoria.lista.Select(p => p.CategoriaId));
    }

    [Fact]
    public void SemConexaoMostraConectarQueTentaDeNovo()
    {
        using Jogo jogo = new Jogo(comServidor: false);
        jogo.Inicia();
        jogo.Ate(() => jogo.Ativo("Conectar"));
        // The server is started only after the Conectar screen is up, so the click on BtConectar
        // makes the game try to connect again and move on to Login.
        Assert.Contains("Não foi possível se conectar com a internet...", jogo.Log);

        jogo.LigaServidor();
        jogo.Clica("BtConectar");
        jogo.Ate(() => jogo.Ativo("Login"));
    }

    [Fact]
    public void SessaoDesatualizadaBaixaOsDadosDeNovoEAtualizaASessao()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        // Atualizada in 2000 is older than the last write time of Dados.xml, so the server's
        // VerificaSessao answers "Update" rather than "OK".
        MudaNoBanco(jogo, "Atualizada", "2000-01-01T00:00:00Z");
        // The log length is taken before the relaunch, so the checks below only see messages from
        // this start and not from the registration and first login.
        int inicio = jogo.Log.Length;

        jogo.Inicia();
        jogo.Ate(() => jogo.Ativo("MainMenu"));

        string log = jogo.Log.Substring(inicio);
        Assert.Contains("Sessão validada, mas requer updates", log);
        Assert.Contains("XML_Categorias.xml", log);
        Assert.Contains("Sessao atualizada com sucesso!", log);
        // AtualizaSessao sets Atualizada to the current UTC time, so the old value must be gone
        // from banco.xml.
        Assert.DoesNotContain("2000-01-01", File.ReadAllText(jogo.Banco));
    }

    [Fact]
    public void SessaoExpiradaVoltaAoLoginComAsListasDoCadastro()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        // The server's session id no longer equals the one the game saved, so VerificaSessao
        // answers "Sessão inválida" and the game drops back to Login.
        MudaNoBanco(jogo, "SessaoId", "expirada");

        jogo.AbreLogin();

        Assert.Contains("A sessao expirou...", jogo.Log);
        Assert.NotEmpty(jogo.Gc.GetXmlController().Cidades);
    }

    [Fact]
    public void ResultadosGuardadosComErroSaoApagadosNoInicio()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        int id = PlayerPrefs.GetString(GameController.PlayerDataKey).Decrypt().XmlDeserialize<PersistentData>().UsuarioId;
        string pasta = Path.Combine(Application.persistentDataPath, "SavedData") + "/";
        // Two saved results that the server rejects in different ways: PlayerId id + 1 matches no
        // logged player, so GravaResultado answers "0"; question 999 is expected not to exist in
        // the data file, so it answers "-1". A RespostasId of -1 skips the answer check.
        LogPartida outroJogador = new LogPartida { PlayerId = id + 1, CategoriaId = 1, QuestoesId = new[] { 1 }, RespostasId = new[] { 11 } };
        LogPartida questaoErrada = new LogPartida { PlayerId = id, CategoriaId = 1, QuestoesId = new[] { 999 }, RespostasId = new[] { -1 } };
        // Written encrypted to the SavedData folder, as the game saves pending results, so the
        // next start sends each one to the server.
        XmlHelper.CreateXML(pasta, "Log_a.xml", outroJogador.XmlSerialize().Encrypt());
        XmlHelper.CreateXML(pasta, "Log_b.xml", questaoErrada.XmlSerialize().Encrypt());

        jogo.Inicia();
        jogo.Ate(() => jogo.Ativo("MainMenu"));

        // Both files are deleted even though the server stored neither of them.
        Assert.Empty(Directory.GetFiles(pasta));
        Assert.Contains("Erro: Dados de verificação inválidos.", jogo.Log);
        Assert.Contains("Erro: A chave referente à Categoria, Questão ou Reposta não confere", jogo.Log);
        Assert.DoesNotContain("<LogPartida>", File.ReadAllText(jogo.Banco));
    }
}
