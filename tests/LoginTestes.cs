/*
 * xUnit tests of the login and registration screens, driven through Jogo by typing into named
 * fields and clicking named buttons. Client-side validation is checked by requiring the expected
 * message to be the last console line. Server results are checked in banco.xml or as "Erro:" lines
 * in the log. Escolhe opens a picker, clicks an item by its name and runs two frames so the choice
 * takes effect.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using V_Lib;
using Xunit;

public class LoginTestes
{
    private static void Escolhe(Jogo jogo, string botao, string item)
    {
        jogo.Clica(botao);
        jogo.Clica(item);
        jogo.Roda(0.1f);
    }

    [Fact]
    public void LoginGuardaUsuarioESessaoEChegaAoMenu()
    {
        using Jogo jogo = new Jogo();
        jogo.AbreLogin();
        jogo.Cadastra("ana@exemplo.com", "segredo1");

        jogo.Entra("ana@exemplo.com", "segredo1");

        PersistentData dados = PlayerPrefs.GetString(GameController.PlayerDataKey).Decrypt().XmlDeserialize<PersistentData>();
        // The server gives id 1 when it has no users yet, and this is the first registration.
        Assert.Equal(1, dados.UsuarioId);
        Assert.NotEmpty(dados.SessaoId);
    }

    [Fact]
    public void LoginRecusaCamposInvalidosESenhaErrada()
    {
        using Jogo jogo = new Jogo();
        jogo.AbreLogin();
        jogo.Cadastra("ana@exemplo.com", "segredo1");

        jogo.Clica("BtLogin");
        // EndsWith with the newline requires that this message is the last line written. Empty
        // fields and a five-character password both give this same message.
        Assert.EndsWith("Preencha os campos obrigatorios" + Environment.NewLine, jogo.Log);
        jogo.Digita("ifLogin", "ana@exemplo.com");
        jogo.Digita("ifSenha", "12345");
        jogo.Clica("BtLogin");
        Assert.EndsWith("Preencha os campos obrigatorios" + Environment.NewLine, jogo.Log);
        jogo.Digita("ifLogin", "ana@exemplo");
        jogo.Digita("ifSenha", "segredo1");
        jogo.Clica("BtLogin");
        Assert.EndsWith("Entre com um email válido" + Environment.NewLine, jogo.Log);
        jogo.Digita("ifLogin", "ana@exemplo.com");
        jogo.Digita("ifSenha", "errada1");
        jogo.Clica("BtLogin");
        // One second is 20 frames, which leaves time for the server's refusal to arrive and be
        // logged.
        jogo.Roda(1);

        Assert.Contains("Erro: E-mail ou senha incorretos", jogo.Log);
        Assert.True(jogo.Ativo("Login"));
        Assert.False(jogo.Ativo("MainMenu"));
    }

    [Fact]
    public void CadastroComSexoDataEPesquisasCriaOUsuario()
    {
        using Jogo jogo = new Jogo();
        jogo.AbreLogin();
        jogo.PreencheCadastro("bia@exemplo.com", "segredo2");
        Escolhe(jogo, "BtSexo", "Masculino");
        jogo.Clica("BtDataNascimento");
        jogo.Digita("ifDia", "15");
        jogo.Digita("ifAno", "1990");
        jogo.Clica("BtMesMenos");
        jogo.Clica("BtDataNascimentoDone");
        Escolhe(jogo, "BtProfissao", "Engenheiro");
        Escolhe(jogo, "BtUF", "Rio de Janeiro");
        Escolhe(jogo, "BtCidade", "Niterói");
        jogo.Clica("BtCadastrar");
        jogo.Ate(() => jogo.Ativo("Login"));

        string banco = File.ReadAllText(jogo.Banco);
        // Day 15, year 1990, and BtMesMenos moves back one month from the month the date starts
        // in, which the test takes as the current month. For example, in March the expected date
        // is 1990-02-15, and in January it is 1989-12-15. Day 15 exists in every month, so
        // AddMonths never clamps it.
        DateTime nascimento = new DateTime(1990, DateTime.Today.Month, 15).AddMonths(-1);
        Assert.Contains("<DataNascimento>" + nascimento.ToString("yyyy-MM-dd") + "T00:00:00</DataNascimento>", banco);
        // Spaces and line breaks are stripped so the serialized elements can be matched as one
        // run. PaisId 0 is expected even though no country was picked.
        Assert.Contains("<Sexo>Masculino</Sexo><ProfissaoId>3</ProfissaoId><PaisId>0</PaisId><EstadoId>2</EstadoId><CidadeId>5</CidadeId>", banco.Replace(" ", "").Replace("\n", "").Replace("\r", ""));

        // A second registration made without any choices must show the placeholder labels again,
        // so choices from Bia's registration are not carried over.
        jogo.Cadastra("caio@exemplo.com", "segredo3");
        EscreveCadastro cadastro = jogo.Tela<EscreveCadastro>();
        Assert.Equal("Profissão Estado Cidade", cadastro.txtProfissao.text + " " + cadastro.txtUF.text + " " + cadastro.txtCidade.text);
        Assert.DoesNotContain("Exception", jogo.Log);
        // Splitting on Caio's e-mail leaves only the text after his record, which must contain no
        // opening tag of those three elements.
        Assert.DoesNotMatch("<(ProfissaoId|EstadoId|CidadeId)>", File.ReadAllText(jogo.Banco).Split("caio@exemplo.com")[1]);
        jogo.Entra("bia@exemplo.com", "segredo2");
    }

    [Fact]
    public void CadastroValidaOsDadosEAConfirmacaoDaSenha()
    {
        using Jogo jogo = new Jogo();
        jogo.AbreLogin();
        jogo.Cadastra("bia@exemplo.com", "segredo1");
        jogo.Clica("BtCadastro");
        // Each esperados[i] pairs with campos[i]: the step fills those fields, clicks BtCadastrar,
        // and expects the next rule still failing. For example, step 2 fixes the e-mail but gives
        // a five-character password.
        string[] esperados =
        {
            "Por favor, preencha o campo 'E-Mail'", "E-Mail Inválido!", "A 'Senha' precisa de pelo menos 6 dígitos!",
            "Por favor, preencha o campo 'Nome'", "Por favor, preencha o campo 'Sobrenome'",
            "Por favor, entre com uma Data de Nascimento válida", "Os campos de senha não conferem"
        };
        string[][] campos =
        {
            new string[0], new[] { "ifEmail", "bia@" }, new[] { "ifEmail", "bia@exemplo.com", "ifSenha", "12345" },
            new[] { "ifSenha", "segredo2" }, new[] { "ifNome", "Bia" }, new[] { "ifSobrenome", "Lima" }, new[] { "ifConfSenha", "outra12" }
        };
        for (int i = 0; i < esperados.Length; i++)
        {
            // campos[i] holds field name and value pairs, so c moves two at a time; step 0 fills
            // nothing.
            for (int c = 0; c < campos[i].Length; c += 2)
                jogo.Digita(campos[i][c], campos[i][c + 1]);
            // At step 5 BtAnoMais moves the birth year one ahead, which the form must reject. At
            // step 6 BtAnoMenos restores the year, so only the mismatched confirmation fails.
            if (i == 5)
            {
                jogo.Clica("BtDataNascimento");
                jogo.Clica("BtAnoMais");
                jogo.Clica("BtDataNascimentoDone");
            }
            jogo.Clica("BtCadastrar");
            Assert.EndsWith(esperados[i] + Environment.NewLine, jogo.Log);
            if (i == 5)
            {
                jogo.Clica("BtDataNascimento");
                jogo.Clica("BtAnoMenos");
                jogo.Clica("BtDataNascimentoDone");
            }
        }
        // With every field valid, the request reaches the server, which refuses the e-mail taken
        // in the Cadastra above.
        jogo.Digita("ifConfSenha", "segredo2");
        jogo.Clica("BtCadastrar");
        jogo.Roda(1);
        Assert.EndsWith("Erro: O e-mail já está cadastrado" + Environment.NewLine, jogo.Log);
        // Exactly one Usuario in banco.xml proves the refused registration stored nothing.
        Assert.Single(Regex.Matches(File.ReadAllText(jogo.Banco), "<Usuario>"));
    }

    [Fact]
    public void PesquisaFiltraEPaisTravaEstadoECidade()
    {
        using Jogo jogo = new Jogo();
        jogo.AbreLogin();
        jogo.PreencheCadastro("davi@exemplo.com", "segredo4");
        EscreveCadastro cadastro = jogo.Tela<EscreveCadastro>();

        jogo.Clica("BtPais");
        // Typing into ifPesquisa filters the open list, so "port" must hide Brasil.
        jogo.Digita("ifPesquisa", "port");
        Assert.DoesNotContain("Bt_Pesquisa - Brasil", Comandos.Mostra());
        // Choosing Portugal must leave both the state and city buttons disabled. Brasil then
        // enables only the state button, and a state enables the city button.
        jogo.Clica("Portugal");
        jogo.Roda(0.1f);
        Assert.False(cadastro.btEstado.interactable);
        Assert.False(cadastro.btCidade.interactable);

        Escolhe(jogo, "BtPais", "Brasil");
        Assert.True(cadastro.btEstado.interactable);
        Assert.False(cadastro.btCidade.interactable);
        Escolhe(jogo, "BtUF", "São Paulo");
        Assert.True(cadastro.btCidade.interactable);

        // The city list holds only cities of the chosen state: Campinas for São Paulo, without
        // Niterói.
        jogo.Clica("BtCidade");
        Assert.Contains("Campinas", Comandos.Mostra());
        Assert.DoesNotContain("Niterói", Comandos.Mostra());
        jogo.Digita("ifPesquisa", "zzz");
        Assert.EndsWith("Não há arquivos que combinem com a pesquisa" + Environment.NewLine, jogo.Log);
        jogo.Clica("BtFecharPesquisa");
        Assert.False(cadastro.modalPesquisa.gameObject.activeSelf);

        Escolhe(jogo, "BtCidade", "Campinas");
        // Changing the state must clear the city chosen before it.
        Escolhe(jogo, "BtUF", "Rio de Janeiro");
        Assert.Null(cadastro.usuarioDados.CidadeId);
        Escolhe(jogo, "BtCidade", "Niterói");
        // Switching to Portugal after choosing a state and a city must drop both, so the stored
        // user has PaisId 1 and no EstadoId or CidadeId.
        Escolhe(jogo, "BtPais", "Portugal");
        jogo.Clica("BtCadastrar");
        jogo.Ate(() => jogo.Ativo("Login"));
        string banco = File.ReadAllText(jogo.Banco);
        Assert.Contains("<PaisId>1</PaisId>", banco);
        Assert.DoesNotMatch("<(EstadoId|CidadeId)>", banco);
    }

    [Fact]
    public void DesconectarLimpaOLoginEDeixaCadastrarDeNovo()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        // Relaunching with the saved login goes straight to MainMenu, where BtDesconectar is.
        jogo.Inicia();
        jogo.Ate(() => jogo.Ativo("MainMenu"));

        jogo.Clica("BtDesconectar");
        jogo.Roda(0.1f);

        Assert.True(jogo.Ativo("Login"));
        // Disconnecting empties the saved player data and the login field.
        Assert.Equal(string.Empty, PlayerPrefs.GetString(GameController.PlayerDataKey));
        Assert.Equal(string.Empty, jogo.Tela<EscreveLogin>().ifLogin.text);
        jogo.Clica("BtCadastro");
        // The registration pickers must still work after a disconnect, and BtVoltar returns to
        // Login for a new registration and login.
        Escolhe(jogo, "BtProfissao", "Professor");
        Assert.Equal("Professor", jogo.Tela<EscreveCadastro>().txtProfissao.text);
        jogo.Clica("BtVoltar");
        jogo.Cadastra("caio@exemplo.com", "segredo3");
        jogo.Entra("caio@exemplo.com", "segredo3");
    }
}
