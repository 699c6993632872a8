/*
 * Shows the results of a finished round, animates a score bar and sends a match log. Init fills
 * the text fields from the values the question screen left on the game controller and starts
 * WriteLog. WriteLog reads the player id and tries for a GPS fix, then uploads the encrypted log
 * and refreshes the stored scoreboard, or saves the log to a local file when there is no
 * connection. The buttons stay disabled until WriteLog ends, and a black full-screen box covers
 * the view while it works.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using V_Lib;

public class EscreveResultados : MonoBehaviour
{
    public GameObject goHolder;
    public Text txtRespCertas;
    public Text txtCombo;
    public Text txtTempoTot;
    public Text txtTempoMed;
    public Text txtPontos;
    public Text txtPontosTop;
    public Image imgBarra;
    public Button[] buttons;

    /* variáveis de controle de animação */
    private bool _pesquisandoGPS;
    private bool _starting;
    private bool _escrevendo;
    private float _tempoBarra;
    private float _alturaInicialBarra;
    private float _limiteBarra;
    /* variáveis de cálculo */
    private int _maiorPlacar;
    private int _respostasCertasNo;

    private GameController _gc;
    private AudioController _ac;
    private ConexaoController _cc;
    private XmlController _xc;

    void Awake()
    {
        _gc = GameController.GetInstance();
        _ac = _gc.GetAudioController();
        _cc = _gc.GetConexaoController();
        _xc = _gc.GetXmlController();
        // The bar's authored fill is kept as the starting point for every later round.
        _alturaInicialBarra = imgBarra.fillAmount;
    }

    public void Init()
    {
        enabled = true;
        goHolder.SetActive(true);

        imgBarra.fillAmount = _alturaInicialBarra;
        _tempoBarra = 0f;
        // Fraction of the maximum score reached; the cast avoids integer division, e.g. 1500 of
        // 3000 gives 0.5.
        _limiteBarra = (float)_gc.TotalPontos / _gc.MaximoPontos;
        _ac.PlayEffect(_ac.sfxFinish);
        _starting = true;

        _respostasCertasNo = _gc.RespostasCertas.Count(x => x);
        // The record shown is the larger of this round's score and the stored best for the same
        // category, or this score alone when none is stored.
        PlacarCategoria placar = _gc.PlacarUsuarioCategoria.lista.FirstOrDefault(x => x.CategoriaId == _gc.CategoriaId);
        if (placar != null)
            _maiorPlacar = Mathf.Max(_gc.TotalPontos, placar.Placar);
        else
            _maiorPlacar = _gc.TotalPontos;

        txtRespCertas.text = _respostasCertasNo + " / 10";
        txtCombo.text = _gc.ComboMax + " x";
        txtTempoTot.text = _gc.TempoTotal + " segs.";
        txtTempoMed.text = _gc.TempoMedio.ToString("0.0") + " segs.";
        txtPontos.text = _gc.TotalPontos + " pts.";
        txtPontosTop.text = _maiorPlacar + " pts.";
        for (int i = 0; i < buttons.Length; i++)
            buttons[i].interactable = false;
        StartCoroutine(WriteLog());
    }

    public void Close()
    {
        goHolder.SetActive(false);
        enabled = false;
    }

    IEnumerator WriteLog()
    {
        _escrevendo = true;

        PersistentData playerData = V_Extension.XmlDeserialize<PersistentData>(PlayerPrefs.GetString(GameController.PlayerDataKey).Decrypt());

        _pesquisandoGPS = true;
        // Asks for 500 m desired accuracy and waits up to ten seconds while the service
        // initializes; on failure the coordinates already on the controller go into the log
        // unchanged.
        Input.location.Start(500f);
        int maxWait = 10;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1f);
            maxWait--;
        }

        if (maxWait < 1 || Input.location.status != LocationServiceStatus.Running)
        {
            Debug.Log("Impossivel de se determinar a localizaçao...");
        }
        else
        {
            _gc.Longitude = Input.location.lastData.longitude;
            _gc.Latitude = Input.location.lastData.latitude;
        }
        Input.location.Stop();
        _pesquisandoGPS = false;

        LogPartida log = new LogPartida
        {
            ComboMax = _gc.ComboMax,
            DataHoraFim = System.DateTime.Now,
            Latitude = _gc.Latitude,
            Longitude = _gc.Longitude,
            QuestoesId = _gc.QuestoesId,
            PlayerId = playerData.UsuarioId,
            RespostasCertas = _gc.RespostasCertas,
            RespostasId = _gc.RespostasId,
            TempoMedio = _gc.TempoMedio,
            TempoTotal = _gc.TempoTotal,
            TotalPontos = _gc.TotalPontos,
            CategoriaId = _gc.CategoriaId
        };
        string logSerialized = log.XmlSerialize();
        // Each wait below polls a controller flag once per frame until the matching request
        // finishes.
        _cc.TestaConexao();
        while (_cc.Testando)
        {
            yield return null;
        }
        if (_cc.Conectado)
        {
            StartCoroutine(_gc.EnviaResultados(logSerialized.Encrypt()));

            while (_gc.EnviandoResultados)
            {
                yield return null;
            }
            if (!_gc.ErroNoServidor)
            {
                if (_gc.PlacarDesatualizado)
                    StartCoroutine(_gc.AtualizaPlacarUsuario());
                while (_gc.AtualizandoPlacar)
                {
                    yield return null;
                }
            }
        }
        else
        {
            // Without a connection the encrypted log is written under SavedData, named with the
            // player id and the current ticks so each save gets its own file.
            _gc.Toast("Resultado armazenado.");
            string path = Application.persistentDataPath + "/SavedData/";
            XmlHelper.CreateXML(path, "Log_" + log.PlayerId + "_" + System.DateTime.Now.Ticks + ".xml", logSerialized.Encrypt());
        }

        _escrevendo = false;
        for (int i = 0; i < buttons.Length; i++)
            buttons[i].interactable = true;
    }

    public void BtJogarNovamente()
    {
        _gc.SetaTela(TelasEnum.Perguntas);
    }

    public void BtOutraCategoria()
    {
        _gc.SetaTela(TelasEnum.Categorias);
    }

    void Update()
    {
        // The animation holds while the GPS lookup or XML file work is in progress.
        if (_pesquisandoGPS || XmlHelper.Busy)
            return;
        if (_starting)
        {
            // The bar moves 0.4 of its range per second and stops once the elapsed fraction passes
            // the score fraction, snapping to that point; e.g. from 0.1 with a 0.5 limit it takes
            // 1.25 s and ends at a fill of 0.55.
            _tempoBarra += Time.deltaTime * 0.4f;
            imgBarra.fillAmount = Mathf.Lerp(_alturaInicialBarra, 1f, _tempoBarra);
            if (_tempoBarra > _limiteBarra)
            {
                imgBarra.fillAmount = Mathf.Lerp(_alturaInicialBarra, 1f, _limiteBarra);
                _starting = false;
            }
        }
    }

    void OnGUI()
    {
        if (!_xc.LoadJogoCompleto) return;

        GUI.color = Color.black;
        if (_pesquisandoGPS || XmlHelper.Busy || _escrevendo)
            GUI.Box(ScreenResolution.FullScreen, string.Empty);
    }
}
