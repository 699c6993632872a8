/*
 * Builds the whole object tree before any of it belongs to a scene, so the AddComponent calls here
 * wake nothing; Awake runs only once the returned root is given to Engine.LoadScene. Monta creates
 * the root and the shared parts, then gives each screen component to its own Monta method, which
 * creates that screen's child objects and stores them in the component's fields. Every object is
 * created by Objeto, which parents it and returns its RectTransform, and Com, Texto, Botao and
 * Campo build on it. The object names and button labels chosen here are what Comandos matches when
 * the player types click or type.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Monta em código a cena do jogo, como o editor do Unity a guardaria: o GameController na raiz,
/// os controladores e as telas como filhos, cada campo público ligado ao seu objeto.
/// </summary>
public static class Cena
{
    public static GameObject Monta()
    {
        // The tag lets a lookup such as GameObject.FindGameObjectWithTag("GameController") find
        // this root, as long as it is active in the hierarchy.
        GameObject raiz = new GameObject("GameController") { tag = "GameController" };
        GameController gc = raiz.AddComponent<GameController>();
        gc.TexToast = new Texture2D(320, 48);
        // The canvas hangs under the root, and Compensador hangs under the canvas, so deactivating
        // either one also deactivates Compensador.
        gc.canvasScaler = Com<CanvasScaler>("Canvas", raiz.transform);
        gc.rtCompensador = Objeto("Compensador", gc.canvasScaler.transform);

        Com<XmlController>("XmlController", raiz.transform);
        Com<ConexaoController>("ConexaoController", raiz.transform);
        // The cast cannot fail because the GameObject constructor always gives each object a
        // RectTransform as its transform.
        Com<ScreenResolution>("ScreenResolution", raiz.transform).rtCanvas = (RectTransform)gc.canvasScaler.transform;

        AudioController ac = Com<AudioController>("AudioController", raiz.transform);
        // The AudioSource is on the same object as the AudioController, so a
        // GetComponent<AudioSource>() call from that controller finds it.
        ac.gameObject.AddComponent<AudioSource>();
        ac.sfxClick = Som("Click");
        ac.sfxUnclick = Som("Unclick");
        ac.sfxRight = Som("Right");
        ac.sfxWrong = Som("Wrong");
        ac.sfxFinish = Som("Finish");

        // Each screen component gets its own object under the root and is then filled in by its
        // Monta method.
        MontaAbertura(Com<EscreveAbertura>("EscreveAbertura", raiz.transform));
        MontaLogin(Com<EscreveLogin>("EscreveLogin", raiz.transform));
        MontaCadastro(Com<EscreveCadastro>("EscreveCadastro", raiz.transform));
        MontaCategorias(Com<EscreveCategorias>("EscreveCategorias", raiz.transform));
        MontaPerguntas(Com<EscrevePerguntas>("EscrevePerguntas", raiz.transform));
        MontaResultados(Com<EscreveResultados>("EscreveResultados", raiz.transform));

        EscreveCreditos cr = Com<EscreveCreditos>("EscreveCreditos", raiz.transform);
        // The credits text and the Voltar button go under the Creditos holder rather than under
        // the component's object, so one SetActive on goHolder shows or hides both.
        cr.goHolder = Objeto("Creditos", cr.transform).gameObject;
        Texto("Autores", cr.goHolder.transform, "TotalQuiz: um jogo de perguntas e respostas");
        Botao("BtVoltar", cr.goHolder.transform, "Voltar", cr.BtVoltar);
        return raiz;
    }

    private static void MontaAbertura(EscreveAbertura ab)
    {
        // BgAbertura is a sibling of TelaAbertura, so the background can stay visible while the
        // screen's contents are hidden, or the reverse.
        ab.goBgAbertura = Objeto("BgAbertura", ab.transform).gameObject;
        ab.goTelaAbertura = Objeto("TelaAbertura", ab.transform).gameObject;
        Transform tela = ab.goTelaAbertura.transform;
        ab.txtMensagem = Texto("Mensagem", tela);
        // MainMenu, Logoff and Conectar are separate siblings under TelaAbertura, so each button
        // group can be switched on its own.
        ab.goMainMenu = Objeto("MainMenu", tela).gameObject;
        Botao("BtJogar", ab.goMainMenu.transform, "Jogar", ab.BtJogar);
        Botao("BtCreditos", ab.goMainMenu.transform, "Créditos", ab.BtCreditos);
        ab.goLogoff = Objeto("Logoff", tela).gameObject;
        Botao("BtDesconectar", ab.goLogoff.transform, "Desconectar", ab.BtDesconectar);
        ab.goConectar = Objeto("Conectar", tela).gameObject;
        Botao("BtConectar", ab.goConectar.transform, "Conectar", ab.BtConectar);
    }

    private static void MontaLogin(EscreveLogin lg)
    {
        lg.rtHolder = Objeto("Login", lg.transform);
        lg.rtScrollContent = Objeto("ScrollContent", lg.rtHolder);
        // The lambda drops the typed text and calls OnEndEdit with no argument, so that method has
        // to read the fields itself. Both fields call the same method.
        lg.ifLogin = Campo("ifLogin", lg.rtScrollContent, "E-mail", t => lg.OnEndEdit());
        lg.ifSenha = Campo("ifSenha", lg.rtScrollContent, "Senha", t => lg.OnEndEdit());
        lg.txtLoginTemp = Texto("LoginTemp", lg.rtScrollContent);
        lg.txtSenhaTemp = Texto("SenhaTemp", lg.rtScrollContent);
        // These buttons go directly under rtHolder, outside rtScrollContent, so they do not move
        // with the scrolled fields.
        Botao("BtLogin", lg.rtHolder, "Entrar", lg.BtLogin);
        Botao("BtCadastro", lg.rtHolder, "Cadastre-se", lg.BtCadastro);
    }

    private static void MontaCadastro(EscreveCadastro cd)
    {
        cd.goHolder = Objeto("Cadastro", cd.transform).gameObject;
        Transform h = cd.goHolder.transform;
        cd.goBG = Objeto("BG", h).gameObject;
        // All five fields call the same parameterless OnEndEdit. Whichever field was edited, the
        // handler gets no hint of which one it was.
        cd.ifEmail = Campo("ifEmail", h, "E-mail", t => cd.OnEndEdit());
        cd.ifSenha = Campo("ifSenha", h, "Senha", t => cd.OnEndEdit());
        cd.ifConfSenha = Campo("ifConfSenha", h, "Confirme a senha", t => cd.OnEndEdit());
        cd.ifNome = Campo("ifNome", h, "Nome", t => cd.OnEndEdit());
        cd.ifSobrenome = Campo("ifSobrenome", h, "Sobrenome", t => cd.OnEndEdit());
        cd.txtEmailTemp = Texto("EmailTemp", h);
        cd.txtSenhaTemp = Texto("SenhaTemp", h);
        cd.txtConfSenhaTemp = Texto("ConfSenhaTemp", h);
        cd.txtNomeTemp = Texto("NomeTemp", h);
        cd.txtSobrenomeTemp = Texto("SobrenomeTemp", h);
        // Rotulo returns the button's child Text, so txtDataNascimento holds that label and starts
        // out reading "Data de Nascimento". This only works while the button is active, because
        // GetComponentInChildren returns nothing under an inactive object.
        cd.txtDataNascimento = Rotulo(Botao("BtDataNascimento", h, "Data de Nascimento", cd.BtDataNascimento));
        cd.txtSexo = Rotulo(Botao("BtSexo", h, "Sexo", cd.BtSexo));
        cd.txtProfissao = Rotulo(Botao("BtProfissao", h, "Profissão", cd.BtProfissao));
        cd.txtPais = Rotulo(Botao("BtPais", h, "País", cd.BtPais));
        // Both the Estado button and its label are kept, unlike the other selectors where only the
        // label is stored.
        cd.btEstado = Botao("BtUF", h, "Estado", cd.BtUF);
        cd.txtUF = Rotulo(cd.btEstado);
        cd.btCidade = Botao("BtCidade", h, "Cidade", cd.BtCidade);
        cd.txtCidade = Rotulo(cd.btCidade);
        Botao("BtCadastrar", h, "Cadastrar", cd.BtCadastrar);
        Botao("BtVoltar", h, "Voltar", cd.BtVoltar);

        // The close control for the search is a button object stored as a panel, placed outside
        // goHolder, so hiding the form does not hide it.
        cd.goPanelFecharPesquisa = Botao("BtFecharPesquisa", cd.transform, "Fechar", cd.BtFecharPesquisa).gameObject;
        cd.goPanelSexo = Objeto("PanelSexo", cd.transform).gameObject;
        // The Sexo button in the form calls BtSexo with no argument, while these two pass true or
        // false.
        Botao("BtMasculino", cd.goPanelSexo.transform, "Masculino", () => cd.BtSexo(true));
        Botao("BtFeminino", cd.goPanelSexo.transform, "Feminino", () => cd.BtSexo(false));

        cd.goPanelData = Objeto("PanelData", cd.transform).gameObject;
        Transform d = cd.goPanelData.transform;
        // The day field passes 1 and the year field passes 3. The month has no field, only the
        // txtMes text, and changes through buttons alone.
        cd.ifDia = Campo("ifDia", d, "Dia", t => cd.DataOnEndEdit(1));
        cd.txtMes = Texto("Mes", d);
        cd.ifAno = Campo("ifAno", d, "Ano", t => cd.DataOnEndEdit(3));
        string[] nomes = { "BtDiaMais", "BtDiaMenos", "BtMesMais", "BtMesMenos", "BtAnoMais", "BtAnoMenos" };
        // nomes[i] and botoes[i] pair up by index. BtDiaMais gets 1 and a "+" label, and
        // BtMesMenos gets -2 and a "-" label.
        int[] botoes = { 1, -1, 2, -2, 3, -3 };
        for (int i = 0; i < botoes.Length; i++)
        {
            // A fresh local on each pass gives every lambda its own value. Capturing i directly
            // would leave every button reading i after the loop ends (6), which is out of range
            // for botoes.
            int bt = botoes[i];
            Botao(nomes[i], d, bt > 0 ? "+" : "-", () => cd.BtDataNascimento(bt));
        }
        Botao("BtDataNascimentoDone", d, "OK", cd.BtDataNascimentoDone);

        ModalPesquisa mp = Com<ModalPesquisa>("ModalPesquisa", cd.transform);
        mp.txtTitulo = Texto("Titulo", mp.transform);
        mp.ifPesquisa = Campo("ifPesquisa", mp.transform, "Pesquisar", null);
        mp.rtScrollHolder = Objeto("ScrollHolder", mp.transform);
        // The scroll holder gets a fixed 400 by 500 size, since nothing here lays it out.
        mp.rtScrollHolder.sizeDelta = new Vector2(400, 500);
        mp.rtScrollHolder.gameObject.AddComponent<ScrollRect>();
        mp.rtContentBase = Objeto("ContentBase", mp.rtScrollHolder);
        // This button is created with an empty label and no listener, so clicking it does nothing
        // unless other code adds an action.
        Botao("BtPesquisa", mp.rtContentBase, string.Empty, null);
        cd.modalPesquisa = mp;
        // ImageForScroll is parented to the modal, not to the form, yet is stored on
        // EscreveCadastro.
        cd.trnImageForScroll = Objeto("ImageForScroll", mp.transform);
    }

    private static void MontaCategorias(EscreveCategorias ct)
    {
        ct.goHolder = Objeto("Categorias", ct.transform).gameObject;
        ct.rtHolderCategorias = Objeto("HolderCategorias", ct.goHolder.transform);
        // The categories holder is fixed at 440 by 600.
        ct.rtHolderCategorias.sizeDelta = new Vector2(440, 600);
        // BtReferencia starts with the placeholder label "Categoria" and no listener.
        ct.btReferencia = Botao("BtReferencia", ct.rtHolderCategorias, "Categoria", null);
        Botao("BtVoltar", ct.goHolder.transform, "Voltar", ct.BtVoltar);
    }

    private static void MontaPerguntas(EscrevePerguntas pg)
    {
        // Disabled from the start, so the engine calls neither Start nor Update until enabled is
        // set to true. Awake still runs at scene load because Engine.Desperta does not check
        // enabled.
        pg.enabled = false;
        pg.goHolder = Objeto("Perguntas", pg.transform).gameObject;
        Transform h = pg.goHolder.transform;
        pg.txtCategoria = Texto("Categoria", h);
        pg.txtQuestaoNo = Texto("QuestaoNo", h);
        pg.txtPontos = Texto("Pontos", h);
        pg.txtQuestao = Texto("Questao", h);
        pg.imgTempo = Com<Image>("Tempo", h);
        pg.goBonus = Objeto("Bonus", h).gameObject;
        Texto("BonusAviso", pg.goBonus.transform, "Pergunta bônus!");
        pg.goFadeResposta = Objeto("FadeResposta", h).gameObject;
        pg.goAfterAns = Objeto("AfterAns", h).gameObject;
        pg.goHolderPre = Objeto("HolderPre", h).gameObject;
        pg.goHolderPos = Objeto("HolderPos", h).gameObject;
        // The array length comes from EscrevePerguntas.NUMERO_DE_RESPOSTAS. Names count from 1, so
        // index 0 becomes BtResposta1.
        pg.btRespostas = new Button[EscrevePerguntas.NUMERO_DE_RESPOSTAS];
        for (int i = 0; i < pg.btRespostas.Length; i++)
            pg.btRespostas[i] = Botao("BtResposta" + (i + 1), pg.goHolderPre.transform, string.Empty, null);
        // pg.buttons is filled in place, not created here, so its length is whatever
        // EscrevePerguntas sets. Each slot gets a sprite made from a 1 by 1 texture.
        for (int i = 0; i < pg.buttons.Length; i++)
            pg.buttons[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    private static void MontaResultados(EscreveResultados rs)
    {
        // Like EscrevePerguntas, this starts disabled, so its Start and Update wait until it is
        // enabled.
        rs.enabled = false;
        rs.goHolder = Objeto("Resultados", rs.transform).gameObject;
        Transform h = rs.goHolder.transform;
        rs.txtRespCertas = Texto("RespostasCertas", h);
        rs.txtCombo = Texto("Combo", h);
        rs.txtTempoTot = Texto("TempoTotal", h);
        rs.txtTempoMed = Texto("TempoMedio", h);
        rs.txtPontos = Texto("Pontos", h);
        rs.txtPontosTop = Texto("MelhorPontuacao", h);
        rs.imgBarra = Com<Image>("Barra", h);
        // The bar starts one tenth full.
        rs.imgBarra.fillAmount = 0.1f;
        rs.buttons = new[]
        {
            Botao("BtJogarNovamente", h, "Jogar novamente", rs.BtJogarNovamente),
            Botao("BtOutraCategoria", h, "Outra categoria", rs.BtOutraCategoria)
        };
        // The holder is hidden only after all its children are built. From then on none of them is
        // active in the hierarchy, so Comandos can neither list nor click the two buttons until
        // the holder is shown.
        rs.goHolder.SetActive(false);
    }

    private static RectTransform Objeto(string nome, Transform pai)
    {
        GameObject go = new GameObject(nome);
        // The new object is parented at once, so the tree under the root is complete before
        // Engine.LoadScene registers it.
        go.transform.SetParent(pai);
        return (RectTransform)go.transform;
    }

    /// <summary>
    /// Every component gets a new object of its own, named and parented through Objeto, even when
    /// several components belong to one screen.
    /// </summary>
    private static T Com<T>(string nome, Transform pai) where T : Component
    {
        return Objeto(nome, pai).gameObject.AddComponent<T>();
    }

    private static Text Texto(string nome, Transform pai, string texto = "")
    {
        Text txt = Com<Text>(nome, pai);
        txt.text = texto;
        return txt;
    }

    private static Button Botao(string nome, Transform pai, string rotulo, UnityAction acao)
    {
        Button bt = Com<Button>(nome, pai);
        // The Image becomes the button's target graphic.
        bt.targetGraphic = bt.gameObject.AddComponent<Image>();
        // Every button gets the same 200 by 60 size.
        bt.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 60);
        // The label is a child Text named Rotulo. Rotulo and Comandos read it back with
        // GetComponentInChildren, and Comandos.Mostra does not print it as loose text because its
        // parent has a Button.
        Texto("Rotulo", bt.transform, rotulo);
        // Callers pass null for buttons whose action is added elsewhere or that have none.
        if (acao != null)
            bt.onClick.AddListener(acao);
        return bt;
    }

    private static Text Rotulo(Button bt)
    {
        // The button's own object carries an Image but no Text, so the search falls through to the
        // Rotulo child made by Botao.
        return bt.GetComponentInChildren<Text>();
    }

    private static InputField Campo(string nome, Transform pai, string dica, UnityAction<string> fimDaEdicao)
    {
        InputField campo = Com<InputField>(nome, pai);
        // The placeholder is always a Text, which Comandos.Mostra relies on when it casts it to
        // show the hint of an empty field.
        campo.placeholder = Texto("Placeholder", campo.transform, dica);
        if (fimDaEdicao != null)
            campo.onEndEdit.AddListener(fimDaEdicao);
        return campo;
    }

    private static AudioClipHolder Som(string nome)
    {
        // Each clip is a single mono sample at 44100 Hz and differs from the others only by name.
        return new AudioClipHolder { clip = AudioClip.Create(nome, 1, 1, 44100, false) };
    }
}
