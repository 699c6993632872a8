/*
 * Runs one quiz round of ten regular questions drawn from the current category and one bonus
 * question, each with its answers shuffled. Init resets the round state kept on the game
 * controller and selects the questions. Update then counts down the per-question timer, waits a
 * fixed delay after each answer, shows a three-second bonus intro before the last question, and at
 * the end writes the total and average time and switches to the results screen. Respondeu scores
 * each click or timeout, records the chosen answer id and whether it was right in the controller's
 * arrays, and highlights the right and wrong buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EscrevePerguntas : MonoBehaviour
{

    public GameObject goHolder;
    public GameObject goFadeResposta;
    public GameObject goHolderPre;
    public GameObject goHolderPos;
    public GameObject goBonus;
    public GameObject goAfterAns;

    public Text txtQuestaoNo;
    public Text txtCategoria;
    public Text txtPontos;
    public Text txtQuestao;
    public Image imgTempo;
    public Button[] btRespostas;

    /// <summary>
    /// Answer button sprites by index: 0 is the neutral look, 2 marks the correct answer and 3 a
    /// wrong pick.
    /// </summary>
    public Sprite[] buttons = new Sprite[4];

    private Image[] _imgBtRespostas;
    private Text[] _txtRespostas;
    /// <summary>
    /// Seconds the revealed answer stays on screen before the next question.
    /// </summary>
    private float _delayMax = 2f;
    private Questao[] _questoesSelecionadas;
    private bool _answered;
    private int _perguntaAtual;
    private int _combo;
    private float _tempo;
    private float _tempoBonus;
    private float _tempoTotal;
    private float _delay;
    private string _nomeCategoria;
    /// <summary>
    /// Index drawn from the bonus question list for the last slot.
    /// </summary>
    private int questaoBonusId;

    private GameController _gc;
    private AudioController _ac;
    private XmlController _xc;

    /// <summary>
    /// Ten regular questions plus one bonus question in the last slot; the displays use
    /// NUMERO_DE_QUESTOES - 1 as the regular count.
    /// </summary>
    public const int NUMERO_DE_QUESTOES = 11;
    public const int NUMERO_DE_RESPOSTAS = 4;
    public const int TEMPO_QUESTAO = 30;
    public const int PONTO_BONUS = 250;
    public const int PONTOS_TEMPO = 10;
    public const int PONTOS_COMBO = 50;

    void Awake()
    {
        _gc = GameController.GetInstance();
        _ac = _gc.GetAudioController();
        _xc = _gc.GetXmlController();
        goHolder.SetActive(true);

        _imgBtRespostas = new Image[btRespostas.Length];
        _txtRespostas = new Text[btRespostas.Length];

        for (int i = 0; i < _imgBtRespostas.Length; i++)
        {
            // Copied so each listener passes its own button index.
            int btId = i;
            btRespostas[i].onClick = new Button.ButtonClickedEvent();
            btRespostas[i].onClick.AddListener(() => Respondeu(btId));
            _imgBtRespostas[i] = btRespostas[i].targetGraphic.GetComponent<Image>();
            _txtRespostas[i] = btRespostas[i].GetComponentInChildren<Text>();
        }

        goHolder.SetActive(false);
    }

    public void Init()
    {
        enabled = true;
        _answered = false;
        // Resets the combo, the current index and the controller's totals for a new round; the
        // answer arrays below are reallocated so results from an earlier round don't carry over.
        _combo = _perguntaAtual = _gc.TempoTotal = _gc.ComboMax = _gc.TotalPontos = 0;
        _tempoBonus = _tempoTotal = 0;
        _gc.RespostasCertas = new bool[NUMERO_DE_QUESTOES];
        _gc.RespostasId = new int[NUMERO_DE_QUESTOES];
        _gc.CategoriaId = _xc.Categorias[_xc.CategoriaAtual].CategoriaId;
        _delay = _delayMax;
        _tempo = TEMPO_QUESTAO;
        _nomeCategoria = _xc.Categorias[_xc.CategoriaAtual].Nome;

        goHolder.SetActive(true);
        goBonus.SetActive(false);
        goFadeResposta.SetActive(false);
        goAfterAns.SetActive(false);

        txtCategoria.text = _nomeCategoria;
        // Shows 0 until SelecionaQuestoes loads the first question and sets it to 1 / 10.
        txtQuestaoNo.text = "0 / " + (NUMERO_DE_QUESTOES - 1);
        txtPontos.text = "0 pts.";
        txtQuestao.text = string.Empty;
        imgTempo.fillAmount = _tempo / TEMPO_QUESTAO;

        for (int i = 0; i < NUMERO_DE_RESPOSTAS; i++)
            _txtRespostas[i].text = string.Empty;
        SelecionaQuestoes();
    }

    public void Close()
    {
        enabled = false;
        goHolder.SetActive(false);
    }

    /// <summary> 
    /// Placeholder pra seleção aleatória de questões 
    /// </summary>
    void SelecionaQuestoes()
    {
        // Draws without replacement, since each regular pick removes its id from this list, so the
        // current category needs at least ten questions; the last slot is drawn from the bonus
        // list, which must not be empty.
        List<int> questoesId = new List<int>();
        for (int i = 0; i < _xc.QuestoesCategoriaAtual.Count; i++)
            questoesId.Add(_xc.QuestoesCategoriaAtual[i].QuestaoId);
        _questoesSelecionadas = new Questao[NUMERO_DE_QUESTOES];
        _gc.QuestoesId = new int[NUMERO_DE_QUESTOES];
        for (int i = 0; i < NUMERO_DE_QUESTOES; i++)
        {
            int indiceQuestao = i + 1 < NUMERO_DE_QUESTOES ? UnityEngine.Random.Range(0, questoesId.Count) : UnityEngine.Random.Range(0, _xc.QuestoesBonus.Count);
            Questao questao = i + 1 < NUMERO_DE_QUESTOES ? _xc.QuestoesCategoriaAtual.Single(x => x.QuestaoId == questoesId[indiceQuestao]) : _xc.QuestoesBonus[indiceQuestao];
            if (i + 1 >= NUMERO_DE_QUESTOES)
                questaoBonusId = indiceQuestao;
            _questoesSelecionadas[i] = questao.Copy();
            _gc.QuestoesId[i] = questao.QuestaoId;
            if (i + 1 < NUMERO_DE_QUESTOES)
                questoesId.RemoveAt(indiceQuestao);
            // Shuffles the answers by giving each a random key, sorting by the key in descending
            // order and writing them back in that order. RespostaCorreta is 1-based in the source
            // and becomes the 0-based position after the shuffle; e.g. a value of 2 marks the
            // original second answer, and if that answer lands first it becomes 0.
            List<RespostaTemp> randomAux = new List<RespostaTemp>();
            for (int j = 0; j < _questoesSelecionadas[i].Resposta.Count; j++)
            {
                randomAux.Add(new RespostaTemp { id = j, dbId = _questoesSelecionadas[i].RespostaId[j], random = UnityEngine.Random.value, resposta = _questoesSelecionadas[i].Resposta[j], certa = _questoesSelecionadas[i].RespostaCorreta - 1 == j });
            }

            randomAux.Sort(delegate(RespostaTemp x, RespostaTemp y)
            {
                if (x.random > y.random)
                    return -1;
                return 1;
            });

            for (int j = 0; j < _questoesSelecionadas[i].Resposta.Count; j++)
            {
                _questoesSelecionadas[i].RespostaId[j] = randomAux[j].dbId;
                _questoesSelecionadas[i].Resposta[j] = randomAux[j].resposta;
                if (randomAux[j].certa)
                    _questoesSelecionadas[i].RespostaCorreta = j;
            }
        }

        txtQuestao.text = _questoesSelecionadas[_perguntaAtual].Pergunta;

        // Fills one text per button, so every question needs at least as many answers as there are
        // buttons.
        for (int i = 0; i < btRespostas.Length; i++)
        {
            _txtRespostas[i].text = _questoesSelecionadas[_perguntaAtual].Resposta[i];
            _imgBtRespostas[i].sprite = buttons[0];
        }
        txtQuestaoNo.text = (_perguntaAtual + 1) + " / " + (NUMERO_DE_QUESTOES - 1);
    }

    void Update()
    {
        // Nothing runs until the XML controller reports the game data fully loaded.
        if (!_xc.LoadJogoCompleto) return;

        /* Se passou do tempo bonus, termina bonus e vai pra próxima questão */
        if (_tempoBonus > 0)
        {
            // While the bonus intro runs, the method returns early and freezes the timer and
            // answer handling; on the frame the countdown drops below zero it reveals the bonus
            // question and falls through.
            _tempoBonus -= Time.deltaTime;
            if (_tempoBonus < 0)
            {
                goBonus.SetActive(false);
                txtQuestao.text = _questoesSelecionadas[_perguntaAtual].Pergunta;

                for (int i = 0; i < btRespostas.Length; i++)
                {
                    _txtRespostas[i].text = _questoesSelecionadas[_perguntaAtual].Resposta[i];
                }
            }
            else
                return;
        }
        else
            if (_perguntaAtual < NUMERO_DE_QUESTOES - 1) /* Caso contrário conta o tempo que usou pra terminar no final */
                _tempoTotal += Time.deltaTime;
        /* Caso já tenha sido respondida a pergunta */
        if (_answered)
        {
            /* Se o delay já passou, passa pra pergunta seguinte */
            if (_delay > 0)
                _delay -= Time.deltaTime;
            else
            {
                /* Se já não for a última pergunta */
                if (_perguntaAtual + 1 < NUMERO_DE_QUESTOES)
                {
                    // Indices 0 to 9 are regular questions; reaching index 10 starts the bonus
                    // intro and does not show the question yet.
                    _perguntaAtual++;
                    goAfterAns.SetActive(false);
                    goFadeResposta.SetActive(false);
                    if (_perguntaAtual < NUMERO_DE_QUESTOES - 1)
                    {
                        txtQuestaoNo.text = (_perguntaAtual + 1) + " / " + (NUMERO_DE_QUESTOES - 1);
                        txtQuestao.text = _questoesSelecionadas[_perguntaAtual].Pergunta;
                        for (int i = 0; i < btRespostas.Length; i++)
                        {
                            _txtRespostas[i].text = _questoesSelecionadas[_perguntaAtual].Resposta[i];
                            _imgBtRespostas[i].sprite = buttons[0];
                        }
                    }
                    else
                    {
                        goBonus.SetActive(true);
                        // Three-second intro; the question text stays empty until Update's
                        // countdown reveals it.
                        _tempoBonus = 3f;
                        txtQuestaoNo.text = "1 / 1";
                        txtCategoria.text = "Bônus";
                        txtPontos.text = "+" + PONTO_BONUS + " pts.";
                        txtQuestao.text = string.Empty;
                        imgTempo.fillAmount = 1f;
                        for (int i = 0; i < btRespostas.Length; i++)
                        {
                            _txtRespostas[i].text = string.Empty;
                            _imgBtRespostas[i].sprite = buttons[0];
                        }
                    }
                    _delay = _delayMax;
                    _tempo = TEMPO_QUESTAO;
                    _answered = false;
                }
                else /* Caso contrário vai pra tela final */
                {
                    // The total counts only regular questions, because Update stops adding time at
                    // index 10; it is cut to whole seconds here, while the average over ten keeps
                    // the fraction, e.g. 95.7 s gives 95 and 9.57.
                    _gc.TempoTotal = (int)_tempoTotal;
                    _gc.TempoMedio = _tempoTotal / (NUMERO_DE_QUESTOES - 1);

                    _gc.SetaTela(TelasEnum.Resultados);
                }
            }
        }
        else /* Caso ainda não tenha respondido a questão */
        {
            /* Se ainda não chegou no tempo máximo de perguntas, conta o tempo */
            if (_tempo > 0)
            {
                // The timer runs only for regular questions, so the bonus question never times out
                // and waits for a click.
                if (_perguntaAtual < NUMERO_DE_QUESTOES - 1)
                {
                    _tempo -= Time.deltaTime;
                    imgTempo.fillAmount = _tempo / TEMPO_QUESTAO;
                }
            }
            else /* Caso posíso, envia resposta como -1 (timeout) */
                Respondeu(-1);
        }
    }

    private void Respondeu(int resposta)
    {
        _answered = true; // NÃO poderá responder novamente
        goAfterAns.SetActive(true);
        goFadeResposta.SetActive(true);

        for (int i = 0; i < btRespostas.Length; i++)
            btRespostas[i].transform.SetParent(goHolderPre.transform);
        // The picked button, or the correct one on timeout, moves under goHolderPos while the
        // others sit under goHolderPre.
        btRespostas[resposta > -1 ? resposta : _questoesSelecionadas[_perguntaAtual].RespostaCorreta].transform.SetParent(goHolderPos.transform);

        // Stores the database id of the chosen answer after the shuffle, or -1 on timeout.
        if (resposta > -1)
            _gc.RespostasId[_perguntaAtual] = _questoesSelecionadas[_perguntaAtual].RespostaId[resposta];
        else
            _gc.RespostasId[_perguntaAtual] = -1;

        /* Calcula pontuação e salva se ele acertou ou não */
        if (_questoesSelecionadas[_perguntaAtual].RespostaCorreta == resposta) // Resposta correta
        {
            _ac.PlayEffect(_ac.sfxRight);
            _combo++;
            _gc.RespostasCertas[_perguntaAtual] = true;
            if (_combo > _gc.ComboMax)
                _gc.ComboMax = _combo;
            // A regular answer earns ten points per second left, rounded down after adding one,
            // plus fifty for each correct answer in a row before it; e.g. 12.4 s left on the third
            // in a row gives 13 * 10 + 2 * 50 = 230. The bonus question adds a flat 250 instead.
            int bonusTempoResposta = Mathf.FloorToInt(_tempo + 1) * PONTOS_TEMPO;

            if (_perguntaAtual < NUMERO_DE_QUESTOES - 1)
                bonusTempoResposta += (_combo - 1) * PONTOS_COMBO;
            else /* Fixo caso seja a pergunta bonus */
                bonusTempoResposta = PONTO_BONUS;
            _gc.TotalPontos += bonusTempoResposta;
            _imgBtRespostas[resposta].sprite = buttons[2];
            txtPontos.text = _gc.TotalPontos.ToString();
        }
        else /* Resposta incorreta */
        {
            /* Muda de local a opção que deveria ter sido escolhida, e pinta como botão correto */
            btRespostas[_questoesSelecionadas[_perguntaAtual].RespostaCorreta].transform.SetParent(goHolderPos.transform);
            _imgBtRespostas[_questoesSelecionadas[_perguntaAtual].RespostaCorreta].sprite = buttons[2];
            /* Muda a imagem da opção que foi respondida, caso tenha sido resposta real */
            _imgBtRespostas[resposta > -1 ? resposta : _questoesSelecionadas[_perguntaAtual].RespostaCorreta].sprite = buttons[3];

            _ac.PlayEffect(_ac.sfxWrong);
            // A miss or timeout resets the combo, so the next correct answer earns no combo
            // points.
            _combo = 0;
        }
    }
}
