/*
 * Plays full quiz rounds by clicking through the Jogo harness and checks the category buttons, the
 * question sequence, scoring, the results screen and the stored score. JogaRodada waits for each
 * question, finds its answer among the XmlController's loaded questions, clicks a right or wrong
 * option, and then waits for the results screen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartidaTestes
{
    /// <summary>Joga as 11 perguntas: true acerta, false erra, null deixa o tempo acabar; responde 0,5 s depois de cada uma aparecer.</summary>
    private static void JogaRodada(Jogo jogo, Func<int, bool?> resposta)
    {
        EscrevePerguntas pg = jogo.Tela<EscrevePerguntas>();
        XmlController xc = jogo.Gc.GetXmlController();
        for (int i = 0; i < EscrevePerguntas.NUMERO_DE_QUESTOES; i++)
        {
            // The first ten questions count against ten and the bonus question stands alone: i = 0
            // gives "1 / 10", i = 9 gives "10 / 10" and i = 10 gives "1 / 1".
            string numero = i < 10 ? (i + 1) + " / 10" : "1 / 1";
            // The wait needs both the counter and a non-empty question text, so the lookup below
            // does not read a screen that is not yet filled.
            jogo.Ate(() => pg.txtQuestaoNo.text == numero && pg.txtQuestao.text != string.Empty);
            jogo.Roda(0.5f);
            bool? certa = resposta(i);
            if (certa == null)
            {
                // No click is made, and the round moves on once the after-answer panel is shown.
                jogo.Ate(() => pg.goAfterAns.activeSelf);
                continue;
            }
            // Single throws unless exactly one loaded question, from the category or the bonus
            // set, has this text, so question texts must be unique.
            Questao q = xc.QuestoesCategoriaAtual.Concat(xc.QuestoesBonus).Single(x => x.Pergunta == pg.txtQuestao.text);
            // RespostaCorreta is one-based, so a value of 2 picks Resposta[1].
            string correta = q.Resposta[q.RespostaCorreta - 1];
            // The wrong choice is the first option whose text differs from the correct one.
            jogo.Clica(certa.Value ? correta : q.Resposta.First(r => r != correta));
        }
        EscreveResultados rs = jogo.Tela<EscreveResultados>();
        jogo.Ate(() => rs.enabled && rs.buttons.All(b => b.interactable));
    }

    [Fact]
    public void CategoriasTemUmBotaoColoridoPorCategoriaSemOBonus()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        jogo.Clica("BtJogar");
        jogo.Clica("Voltar");
        Assert.True(jogo.Ativo("MainMenu"));
        jogo.Clica("BtJogar");

        // Category buttons are clones of one template. Exactly two labels are expected, so the
        // bonus set gets no button.
        Button[] botoes = Engine.Objects.Where(o => o.name == "BtReferencia(Clone)").Select(o => o.GetComponent<Button>()).ToArray();
        EscreveCategorias categorias = jogo.Tela<EscreveCategorias>();
        Assert.Equal(new[] { "Geografia", "Ciências" }, botoes.Select(b => b.GetComponentInChildren<Text>().text));
        Assert.Equal(categorias.buttonColor[1], ((Image)botoes[1].targetGraphic).color);
        jogo.Clica("Ciências");

        EscrevePerguntas pg = jogo.Tela<EscrevePerguntas>();
        Assert.True(pg.enabled);
        Assert.Equal("Ciências", pg.txtCategoria.text);
        Assert.All(jogo.Gc.GetXmlController().QuestoesCategoriaAtual, q => Assert.Equal(3, q.CategoriaId));
    }

    [Fact]
    public void RodadaTemDezQuestoesDaCategoriaMaisUmaBonus()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        jogo.Clica("BtJogar");
        jogo.Clica("Geografia");

        JogaRodada(jogo, i => true);

        XmlController xc = jogo.Gc.GetXmlController();
        int[] questoes = jogo.Gc.QuestoesId;
        // The first ten ids must be distinct and must all come from the chosen category. The
        // eleventh must come from the bonus set.
        Assert.Equal(10, questoes.Take(10).Distinct().Count(id => xc.QuestoesCategoriaAtual.Any(q => q.QuestaoId == id)));
        Assert.Contains(xc.QuestoesBonus, q => q.QuestaoId == questoes[10]);
        Assert.All(jogo.Gc.RespostasCertas, Assert.True);
        // This evaluates to 5500, the best score that the combo test later expects to remain.
        Assert.Equal(10 * 300 + 45 * 50 + 250, jogo.Gc.TotalPontos);
    }

    [Fact]
    public void ResultadosMostramAPartidaEGuardamOPlacarNoServidor()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        jogo.Clica("BtJogar");
        jogo.Clica("Ciências");

        JogaRodada(jogo, i => i % 2 == 0);

        EscreveResultados rs = jogo.Tela<EscreveResultados>();
        // Answering right on even indexes gives hits at i = 0, 2, 4, 6, 8 and the bonus at 10,
        // which is six hits shown against ten. No two hits are consecutive, so the combo is 1.
        Assert.Equal("6 / 10", rs.txtRespCertas.text);
        Assert.Equal("1 x", rs.txtCombo.text);
        Assert.Equal("1750 pts.", rs.txtPontos.text);
        Assert.Equal("1750 pts.", rs.txtPontosTop.text);
        string banco = File.ReadAllText(jogo.Banco);
        Assert.Contains("<Placar>1750</Placar>", banco);
        Assert.Contains("<Latitude>-23.5</Latitude>", banco);
        jogo.Clica("BtOutraCategoria");
        Assert.True(jogo.Ativo("Categorias"));
    }

    [Fact]
    public void ComboZeraNoErroENoTempoEsgotadoEOMelhorPlacarFica()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        jogo.Clica("BtJogar");
        jogo.Clica("Geografia");
        JogaRodada(jogo, i => true);

        jogo.Clica("BtJogarNovamente");
        // A miss at i = 2 and a timeout at i = 5 leave runs of 2, 2 and 5 (i = 6 to 10), so the
        // best combo is 5. The first round's 5500 stays as the top score.
        JogaRodada(jogo, i => i == 2 ? false : i == 5 ? null : true);

        EscreveResultados rs = jogo.Tela<EscreveResultados>();
        Assert.Equal(-1, jogo.Gc.RespostasId[5]);
        Assert.Equal("5 x", rs.txtCombo.text);
        Assert.Equal("3050 pts.", rs.txtPontos.text);
        Assert.Equal("5500 pts.", rs.txtPontosTop.text);
        Assert.Contains("<Placar>5500</Placar>", File.ReadAllText(jogo.Banco));
    }

    [Fact]
    public void PartidaOfflineFicaGuardadaEEnviadaNoProximoInicio()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();
        jogo.DesligaServidor();
        jogo.Clica("BtJogar");
        jogo.Clica("Geografia");
        JogaRodada(jogo, i => false);

        // With the server off, the finished round is kept as one file under SavedData. Starting
        // again with the server on sends that file, empties the folder and logs the success.
        string pasta = Path.Combine(Application.persistentDataPath, "SavedData");
        Assert.Contains("Resultado armazenado.", jogo.Log);
        Assert.Single(Directory.GetFiles(pasta));

        jogo.LigaServidor();
        jogo.Inicia();
        jogo.Ate(() => jogo.Ativo("MainMenu"));
        Assert.Empty(Directory.GetFiles(pasta));
        Assert.Contains("O resultado cacheado foi registrado com sucesso!", jogo.Log);
        Assert.Contains("<LogPartida>", File.ReadAllText(jogo.Banco));
    }
}
