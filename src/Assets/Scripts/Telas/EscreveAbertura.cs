/*
 * Drives the opening screen. Init resets the panels and starts FirstInit, a coroutine that calls
 * the connection, game and XML controllers in turn and yields each frame until each one's busy
 * flag clears. A single LoadStatus value carries the outcome through the steps, and each later
 * step runs only while that value is still carregando. At the end it shows the main menu, switches
 * to the login screen, or shows the reconnect button, whose handler BtConectar runs FirstInit
 * again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EscreveAbertura : MonoBehaviour
{
	public LoadStatus _loadStatus;

    public GameObject goTelaAbertura;
	public GameObject goMainMenu;
    public GameObject goLogoff;
	public GameObject goConectar;
    public GameObject goBgAbertura;
	private GameObject _goBotoesAtuais;
	
    public Text txtMensagem;
    
	private GameController _gc;
    private XmlController _xc;
	private ConexaoController _cc;

	private void Awake() 
	{
		// Awake runs before Init, so the variable is already set when any later code in this
		// object runs.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}
	}
	
	private void EscreveMensagem(string mensagem)
	{	
		txtMensagem.text = mensagem;
		Debug.Log(mensagem);
	}
	
	public void Init()
	{
		enabled = true;
		goBgAbertura.SetActive(true);
		goTelaAbertura.SetActive(true);
		
        // The controllers are fetched only on the first Init, and later calls reuse them.
        // BtConectar also depends on them being set here.
        if (_gc == null)
        {
            _gc = GameController.GetInstance();

            _xc = _gc.GetXmlController();
			_cc = _gc.GetConexaoController();
		}

		goMainMenu.SetActive(false);
        goLogoff.SetActive(false);
		goConectar.SetActive(false);
		txtMensagem.gameObject.SetActive(false);
		
		StartCoroutine(FirstInit());
	}
	
	public void SimpleInit()
    {
		enabled = true;
		goBgAbertura.SetActive(true);
		goTelaAbertura.SetActive(true);
		
        goMainMenu.SetActive(true);
        goLogoff.SetActive(true);
    }
	
	IEnumerator FirstInit()
	{
		// Resetting to carregando here lets a retry from BtConectar start clean after an earlier
		// failure.
		_loadStatus = LoadStatus.carregando;

		txtMensagem.gameObject.SetActive(true);
		
		EscreveMensagem("Testando conexão com a internet");
		_cc.TestaConexao();
		
		while (_cc.Testando)
			yield return null;
		
		if(_loadStatus == LoadStatus.carregando)
		{
			// With no stored player data the user must log in. Given a connection this gives
			// erroLogin; without one it stops at erroConexao.
			if(string.IsNullOrEmpty(PlayerPrefs.GetString(GameController.PlayerDataKey)))
			{
				if(_cc.Conectado)
				{
					_loadStatus = LoadStatus.erroLogin;
				}
				else
				{
					_loadStatus = LoadStatus.erroConexao;
					EscreveMensagem("Não foi possível se conectar com a internet...");
				}
			}
			else if(_cc.Conectado)
			{
				EscreveMensagem("Validando usuário...");
				StartCoroutine(_gc.VerificaUsuario());
				
				while (_gc.VerificandoUsuario)
					yield return null;
				
				if(_gc.UsuarioValidado)
				{
					EscreveMensagem("Validando sessão...");
					StartCoroutine(_gc.VerificaSessao());

					while (_gc.VerificandoSessao)
						yield return null;

					// Only reached after VerificandoSessao clears, so SessaoValidada is expected
					// to hold a value by now.
					if(_gc.SessaoValidada.Value == false)
					{
          				if (_gc.ErroNoServidor)
              			{
              				_loadStatus = LoadStatus.erroConexao;
							EscreveMensagem("Erro ao tentar conectar com o servidor (1)...");
                  		}
						else
						{
              				_loadStatus = LoadStatus.erroSessao;
							EscreveMensagem("A sessao expirou...");
						}
					}
				}
				else
				{
					if (_gc.ErroNoServidor)
                  	{
						_loadStatus = LoadStatus.erroConexao;
						EscreveMensagem("Erro ao tentar conectar com o servidor (2)...");
                  	}
					else
					{
						_loadStatus = LoadStatus.erroLogin;
						EscreveMensagem("Realize o login para prosseguir");
					}
				}
			}
		}
	    
        // Login and session errors still refresh the registration files, because the login screen
        // comes next. If the download fails the status becomes erroDownload, which ends at the
        // reconnect button.
        if ((_loadStatus == LoadStatus.erroLogin) || (_loadStatus == LoadStatus.erroSessao))
        {
			EscreveMensagem("Atualizando arquivos de cadastro...");
            _xc.RecarregaArquivosCadastro();
			
			while (!_xc.LoadCadastroCompleto)
				yield return null;

			if(_xc.LoadFalhou)
			{
				_loadStatus = LoadStatus.erroDownload;
				EscreveMensagem("Não foi possível carregar os arquivos necessários...");
			}
			else if(_loadStatus == LoadStatus.erroSessao)
			{
              	EscreveMensagem("A sessao expirou...");
			}
        }
        
		// Still carregando here means the user was validated, or stored data exists with no
		// connection. In the offline case this step and the score download run, and the
		// cached-results upload below is skipped.
		if(_loadStatus == LoadStatus.carregando)
		{
			EscreveMensagem("Atualizando arquivos...");
			_xc.RecarregaArquivosJogo();
		
			while (!_xc.LoadJogoCompleto)
				yield return null;
			
			if(_xc.LoadFalhou)
			{
				_loadStatus = LoadStatus.erroDownload;
				EscreveMensagem("Não foi possível carregar os arquivos necessários...");
			}
		}
		
		if(_loadStatus == LoadStatus.carregando)
		{
            EscreveMensagem("Baixando as pontuações...");
            StartCoroutine(_gc.PegaPlacarUsuario());
			
            while (_gc.PegandoPlacar)
				yield return null;
		}
		
		if (_loadStatus == LoadStatus.carregando && _cc.Conectado)
        {
			EscreveMensagem("Enviando arquivos cacheados...");
            StartCoroutine(_gc.EnviaResultados(null));
			
            while (_gc.EnviandoResultados)
                yield return null;
        }
		
		// The score is re-sent only when GameController reports it as out of date after the
		// earlier steps.
		if (_loadStatus == LoadStatus.carregando && _gc.PlacarDesatualizado)
        {
			EscreveMensagem("Atualizando placar...");
            StartCoroutine(_gc.AtualizaPlacarUsuario());
			
            while (_gc.AtualizandoPlacar)
                yield return null;
        }
		
		if (_loadStatus == LoadStatus.carregando)
        {
			_loadStatus = LoadStatus.sucesso;

			txtMensagem.gameObject.SetActive(false);
			goMainMenu.SetActive(true);
			goLogoff.SetActive(true);
        }
        else if ((_loadStatus == LoadStatus.erroLogin) || (_loadStatus == LoadStatus.erroSessao))
        {
        	_gc.SetaTela(TelasEnum.Login);
        }
		else
		{
			goConectar.SetActive(true);
		}
	}

	/// <summary>
	/// Hides every panel that Init or FirstInit may have shown, and disables this component.
	/// </summary>
	public void Close()
	{
		enabled = false;
		goBgAbertura.SetActive(false);
		goMainMenu.SetActive(false);
        goLogoff.SetActive(false);
		goConectar.SetActive(false);
		txtMensagem.gameObject.SetActive(false);

		goTelaAbertura.SetActive(false);
	}
	
	/// <summary>
	/// Hides the button before restarting, so a second tap cannot start a parallel FirstInit while
	/// this one runs.
	/// </summary>
	public void BtConectar()
	{
		goConectar.SetActive(false);
		Debug.Log("Iniciando conexao");
		
		StartCoroutine(FirstInit());
	}

	public void BtDesconectar()
	{
		_gc.EncerrarSessao();
	}

	public void BtJogar()
	{
		_gc.SetaTela(TelasEnum.Categorias);
	}
	
	public void BtCreditos()
	{
		_gc.SetaTela(TelasEnum.Creditos);
	}

	/// <summary>
	/// FirstInit leaves carregando only for sucesso or one of the error values, and that final
	/// value picks which screen or button is shown.
	/// </summary>
	public enum LoadStatus : int {
		sucesso = 0, 
		carregando = 1,
		erroConexaoComLogin = 2, 
		erroConexao = 3, 
		erroLogin = 4,
		erroSessao = 5,
		erroDownload = 6
	}
}
