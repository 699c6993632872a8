/*
 * Acts as the game's central hub: it switches between UI screens, draws a sliding toast message,
 * maps mouse or single-touch input to GUI coordinates, and runs coroutines that post forms to a
 * web service. Each network coroutine raises a public busy flag at its start and clears it at its
 * end, and it records outcomes in flags such as ErroNoServidor or SessaoValidada, so callers start
 * it with StartCoroutine and poll those flags. Player identity and scores persist in PlayerPrefs
 * as encrypted XML under PlayerDataKey and PlayerScoreKey. VerificaLogin writes the identity,
 * PegaPlacarUsuario loads PlacarUsuarioCategoria, and EnviaResultados and AtualizaPlacarUsuario
 * rely on both. Sibling components and screens are found lazily among the children of the tagged
 * singleton instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

using System.Xml.Serialization;

using System.Security;
using System.Security.Cryptography;
using V_Lib;
using System.Linq;
using UnityEngine.UI;

public class GameController : MonoBehaviour 
{
	/// <summary>
	/// Cached singleton, filled on the first GetInstance call.
	/// </summary>
	private static GameController _instance;
	#region Const
	
	/// <summary>
	/// Base address; each coroutine appends a method name such as GravaResultado and posts a form
	/// to it.
	/// </summary>
	public const string WebServiceHost = "https://quiz.example/webservices/WebService.asmx/";
	/// <summary>
	/// PlayerPrefs key holding the encrypted serialized PersistentData, which carries the user id,
	/// identifier and session id.
	/// </summary>
	public const string PlayerDataKey = "PlayerSecureData";
	/// <summary>
	/// PlayerPrefs key holding the encrypted serialized PlacarCategoriaList of scores per category.
	/// </summary>
	public const string PlayerScoreKey = "PlayerScore";

	#endregion
	#region fields

	public Texture TexToast;
	
	private Rect _rectToast = new Rect ();
	private Rect _rectToastMoving;
	private string _toast;

	/// <summary>
	/// Seconds the toast stays fully shown; Toast sets it to 2, and Update counts it down only
	/// after the slide-in completes.
	/// </summary>
	private float _timerToast = 0;
	/// <summary>
	/// Slide-in progress from 0 to 1, used as the lerp factor for the toast's x position.
	/// </summary>
	private float _timerToastUp = 0;
	/// <summary>
	/// Slide-out progress, counting down from 1 to 0 after the display time ends.
	/// </summary>
	private float _timerToastDown = 0;

	private GUIStyle _toastStyle;

	private EscreveAbertura _telaAbertura;
	private EscreveCategorias _telaCategorias;
	private EscrevePerguntas _telaPerguntas;
	private EscreveResultados _telaResultados;
	private EscreveCreditos _telaCreditos;
	private EscreveLogin _telaLogin;
	private EscreveCadastro _telaCadastro;

	private AudioController _audioController;
	private XmlController _xmlController;
	private ConexaoController _conexaoController;
	private Vector2 _mousePos;

	#endregion
	#region properties

	#region variaveis gerais
	
	/// <summary>
	/// Pointer position in GUI coordinates with the origin at the top left, refreshed in Update.
	/// </summary>
	public Vector2 MousePos
	{
		get
		{
			return _mousePos;
		}
	}

	public TelasEnum TelaAtual
	{
		get;
		private set;
	}

	/// <summary>
	/// Score per category for the logged-in user, null until PegaPlacarUsuario succeeds;
	/// EnviaResultados dereferences it, so that coroutine must have succeeded first.
	/// </summary>
	public PlacarCategoriaList PlacarUsuarioCategoria {get; private set;}

	#endregion
	#region prefs em partida recém finalizada

	public int CategoriaId {get; set;}

	public int MaximoPontos {get; set;}

	public int ComboMax {get; set;}

	public int TempoTotal {get; set;}

	public int TotalPontos {get; set;}

	public float TempoMedio {get; set;}

	public float Latitude {get; set;}

	public float Longitude {get; set;}

	public int[] QuestoesId {get; set;}

	public int[] RespostasId {get; set;}

	public bool[] RespostasCertas {get; set;}

	#endregion

	#endregion

	#region methods

	void Awake()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On iOS, where code cannot be generated at runtime, this environment variable makes
			// Mono's XmlSerializer work through reflection.
			System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}
		// TelaAtual still holds the enum's default value here, so the branch taken inside SetaTela
		// depends on that default.
		SetaTela (TelasEnum.Abertura);
		// Maximum score: a base of 3300, plus i times PONTOS_COMBO for each i from 0 to
		// NUMERO_DE_QUESTOES minus 2, plus PONTO_BONUS; with 4 questions the loop adds 0, 1 and 2
		// times PONTOS_COMBO.
		MaximoPontos = 3300;
		for (int i = 0; i < EscrevePerguntas.NUMERO_DE_QUESTOES - 1; i++)
		{
			MaximoPontos += i * EscrevePerguntas.PONTOS_COMBO;
		}
		MaximoPontos += EscrevePerguntas.PONTO_BONUS;
	} 

	#region verificação de atualização do código

	public bool AtualizandoPlacar {get; private set;}

	public bool PlacarDesatualizado {get; private set;}

	public bool PegandoPlacar {get; private set;}

	public bool ErroNoServidor {get; private set;}

	public bool EnviandoResultados {get; private set;}

	public bool AtualizandoSessao {get; private set;}

	public bool PegandoSessao {get; private set;}

	public bool VerificandoSessao {get; private set;}

	/// <summary>
	/// Null while unknown or being fetched (set so by PegaSessao, VerificaUsuario, VerificaLogin
	/// and EncerrarSessao), true once the server accepted a session, false on refusal or failure;
	/// VerificaSessao starts from false instead of null.
	/// </summary>
	public bool? SessaoValidada {get; private set;}

	/// <summary>
	/// Set when VerificaSessao gets an Update reply, and cleared by an OK from VerificaSessao or
	/// AtualizaSessao.
	/// </summary>
	public bool SessaoDesatualizada {get; private set;}

	#endregion
	#region verificação de usuário

	public bool FazendoLogin {get; private set;}

	public bool VerificandoUsuario {get; private set;}

	public bool UsuarioValidado {get; private set;}
	
	#endregion

	#region metodos auxiliares

	public void Toast (string mensagem)
	{
		// If a slide-out timer is still pending alongside a slide-in, its value replaces the
		// slide-in progress and it is cleared, so only the slide-in drives the position.
		if (_timerToastUp > 0 && _timerToastDown > 0)
		{
			_timerToastUp = _timerToastDown;
			_timerToastDown = 0;
		}
		// Two seconds of full display, counted only after the slide-in reaches 1. A toast that
		// arrives while another is on screen just replaces the text and restarts this count.
		_timerToast = 2;
		_toast = mensagem;
		Debug.Log(mensagem);
	}

	#endregion

	#region coroutines

	#region Online

	/// <summary>
	/// Sends the new encrypted match log and then each cached log file under SavedData, one request
	/// at a time. It waits for each reply before sending the next.
	/// </summary>
	public IEnumerator EnviaResultados(string logEncrypted = null)
	{
		EnviandoResultados = true;
		ErroNoServidor = false;
		// Cache folder for logs that could not be delivered earlier.
		string _path = Application.persistentDataPath + "/SavedData/";
		List<string> listaLogs = new List<string>();
		string[] files = new string[] {};
		// Index 0 is always the new log, even when null, so entry i above 0 pairs with files[i-1].
		listaLogs.Add (logEncrypted);

		if (Directory.Exists(_path))
		{
			files = Directory.GetFiles (_path);
			if (files.Length > 0)
			{
				for (int i = 0; i < files.Length; i++)
				{
					string log = string.Empty;
					// A file that cannot be loaded is deleted, and a null placeholder keeps the
					// list aligned with files.
					if (V_Lib.XmlHelper.LoadXML (files[i], ref log))
					{
						listaLogs.Add (log);
					}
					else
					{
						File.Delete (files[i]);
						listaLogs.Add (null);
					}
				}
			}
		}

		for (int i = 0; i < listaLogs.Count; i++)
		{
			// Null or empty entries, including an absent new log, are skipped without a request.
			if (!string.IsNullOrEmpty(listaLogs[i]))
			{
				WWWForm form = new WWWForm ();
				// Each request carries the stored encrypted player data alongside the log.
				form.AddField ("data", PlayerPrefs.GetString (PlayerDataKey));
				form.AddField ("logEncrypted", listaLogs[i]);
				
				WWW www = new WWW (WebServiceHost + "GravaResultado", form);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					string[] resultado = www.text.ReadXmlString ();
					// Reply 1 means the server recorded the log.
					if (resultado[0].Equals("1"))
					{
						LogPartida log = V_Lib.V_Extension.Decrypt (listaLogs[i]).XmlDeserialize<LogPartida> ();
						// The local table changes only when its first entry belongs to the player
						// in the decrypted log.
						if (PlacarUsuarioCategoria.lista.Count > 0 && log.PlayerId == PlacarUsuarioCategoria.lista[0].UsuarioId)
						{
							PlacarCategoria oldScore = PlacarUsuarioCategoria.lista.FirstOrDefault(x => x.CategoriaId == log.CategoriaId);	
							// A category with no local entry gets one. An existing entry is raised
							// only when the new total is higher: an old 500 with a new 700 becomes
							// 700, while a new 400 leaves it unchanged. Both cases set
							// PlacarDesatualizado.
							if (oldScore == null)
							{
								PlacarDesatualizado = true;
								PlacarUsuarioCategoria.lista.Add(new PlacarCategoria() 
								                                 {
									CategoriaId = log.CategoriaId, 
									Placar = log.TotalPontos, 
									UsuarioId = log.PlayerId
								});
							}
							else if (oldScore.Placar < log.TotalPontos)
							{
								PlacarDesatualizado = true;
								PlacarUsuarioCategoria.lista[PlacarUsuarioCategoria.lista.IndexOf(oldScore)].Placar = log.TotalPontos;
							}
						}
						// Only cached entries have a file to delete once accepted.
						if (i > 0)
						{
							File.Delete (files[i-1]);
							Toast("O resultado cacheado foi registrado com sucesso!");
						}
						else
						{
							Toast("Novo resultado registrado com sucesso!");
						}
					}
					else if (i < 1)
					{
						//caso o servidor caia ou perdemos o sinal no meio da transmissao, cacheamos o resultado xD
						PersistentData data = V_Lib.V_Extension.Decrypt (PlayerPrefs.GetString (PlayerDataKey)).XmlDeserialize<PersistentData> ();
						// Any reply other than 1 for the new log stores it in the cache folder as
						// Log_, the user id, an underscore and the current ticks, so a later call
						// resends it.
						V_Lib.XmlHelper.CreateXML(_path, "Log_" + data.UsuarioId + "_" + DateTime.Now.Ticks + ".xml", logEncrypted);
					}
					else if (resultado[0].Equals("0"))
					{
						// For cached logs, replies 0 and -1 mean the server rejected the content,
						// so the file is deleted instead of retried.
						File.Delete (files[i-1]);
						Toast("Erro: Dados de verificação inválidos. O arquivo foi deletado " + files[i-1] + " ");
					}
					else if (resultado[0].Equals("-1"))
					{
						File.Delete (files[i-1]);
						Toast("Erro: A chave referente à Categoria, Questão ou Reposta não confere com o esperado. O arquivo foi deletado " + files[i-1] + " ");
					}
					else
					{
						// Any other reply stops processing the remaining logs, and files not yet
						// reached stay cached.
						ErroNoServidor = true;
						break;
					}
				}
				else
				{
					// A transport error also caches the new log if it was the one being sent, then
					// stops the loop.
					if (i < 1)
					{
						PersistentData data = V_Lib.V_Extension.Decrypt (PlayerPrefs.GetString (PlayerDataKey)).XmlDeserialize<PersistentData> ();
						V_Lib.XmlHelper.CreateXML(_path, "Log_" + data.UsuarioId + "_" + DateTime.Now.Ticks + ".xml", logEncrypted);
					}
					Toast(www.error);
					ErroNoServidor = true;
					break;
				}
			}
		}

		// Runs after the loop however it ended, saving the possibly updated score table encrypted
		// under PlayerScoreKey.
		string listaSerializada = PlacarUsuarioCategoria.XmlSerialize<PlacarCategoriaList> ();
		PlayerPrefs.SetString (PlayerScoreKey, listaSerializada.Encrypt ());
		EnviandoResultados = false;
	}

	/// <summary>
	/// Uploads the locally stored encrypted score table. Only an OK reply clears
	/// PlacarDesatualizado; other replies are shown as toasts.
	/// </summary>
	public IEnumerator AtualizaPlacarUsuario()
	{
		AtualizandoPlacar = true;
		
		WWWForm form = new WWWForm ();
		form.AddField ("data", PlayerPrefs.GetString (PlayerDataKey));
		form.AddField ("placarEncrypted", PlayerPrefs.GetString (PlayerScoreKey));
		
		WWW www = new WWW (WebServiceHost + "AtualizaPlacarUsuario", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			string[] resultado = www.text.ReadXmlString ();
			if (resultado[0].Equals("OK"))
			{
				PlacarDesatualizado = false;
				Toast("Placar atualizado com sucesso!");
			}
			else
			{
				Toast(resultado[0]);
			}
		}
		else
		{
			Toast(www.error);
		}		
		
		AtualizandoPlacar = false;
	}

	public IEnumerator AtualizaSessao()
	{
		// Same request pattern for the session, clearing SessaoDesatualizada on OK.
		AtualizandoSessao = true;
		
		WWWForm form = new WWWForm ();
		form.AddField ("data", PlayerPrefs.GetString (PlayerDataKey));
		
		WWW www = new WWW (WebServiceHost + "AtualizaSessao", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			string[] resultado = www.text.ReadXmlString ();
			if (resultado[0].Equals("OK"))
			{
				SessaoDesatualizada = false;
				Toast("Sessao atualizada com sucesso!");
			}
			else
			{
				Toast(resultado[0]);
			}
		}
		else
		{
			Toast(www.error);
		}		
		
		AtualizandoSessao = false;
	}

	public IEnumerator PegaSessao()
	{
		PegandoSessao = true;
		SessaoValidada = null;
		
		WWWForm form = new WWWForm ();
		form.AddField ("data", PlayerPrefs.GetString (PlayerDataKey));
		
		WWW www = new WWW (WebServiceHost + "PegaSessao", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			string[] resultado = www.text.ReadXmlString ();
			if (resultado[0].Equals("OK"))
			{
				// On OK, the second reply entry becomes the session id and is written back into
				// the encrypted player data, so later requests send it.
				PersistentData data = V_Lib.V_Extension.Decrypt (PlayerPrefs.GetString (PlayerDataKey)).XmlDeserialize<PersistentData> ();
				data.SessaoId = resultado[1];
				PlayerPrefs.SetString (PlayerDataKey, data.XmlSerialize<PersistentData>().Encrypt());
				Toast("Sessao Criada: " + data.SessaoId);
				SessaoValidada = true;
			}
			else
			{
				SessaoValidada = false;
				Toast("Erro: " + resultado[0]);
			}
		}
		else
		{
			SessaoValidada = false;
			Toast(www.error);
		}		
		
		PegandoSessao = false;
	}

	public IEnumerator VerificaSessao()
	{
		VerificandoSessao = true;
		SessaoValidada = false;
		ErroNoServidor = false;
		
		WWWForm form = new WWWForm ();
		form.AddField ("data", PlayerPrefs.GetString (PlayerDataKey));
		
		WWW www = new WWW (WebServiceHost + "VerificaSessao", form);
		yield return www;
		if (string.IsNullOrEmpty (www.error))
		{
			string[] resultado = www.text.ReadXmlString ();
			if (resultado[0].Equals ("OK"))
			{
				SessaoValidada = true;
				SessaoDesatualizada = false;
				Toast ("Sessão Validada");
			}
			else if (resultado[0].Equals ("Update"))
			{
				// An Update reply still counts as a valid session but sets SessaoDesatualizada,
				// which an OK from AtualizaSessao clears.
				SessaoValidada = true;
				SessaoDesatualizada = true;
				Toast ("Sessão validada, mas requer updates");
			}
			else
			{
				// Unknown replies leave SessaoValidada false without setting ErroNoServidor.
				Toast ("Erro: " + resultado[0]);
			}
		}
		else
		{
			ErroNoServidor = true;
			Toast(www.error);
		}

		VerificandoSessao = false;
	}

	public IEnumerator VerificaUsuario ()
	{
		// Checks the stored player data with the server; only an OK reply sets UsuarioValidado.
		VerificandoUsuario = true;
		UsuarioValidado = false;
		SessaoValidada = null;
		ErroNoServidor = false;
		
		WWWForm form = new WWWForm ();
		form.AddField ("data", PlayerPrefs.GetString (PlayerDataKey));
		
		WWW www = new WWW (WebServiceHost + "VerificaUsuario", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			string[] resultado = www.text.ReadXmlString ();
			if (resultado[0].Equals("OK"))
			{
				UsuarioValidado = true;
				Toast("Usuario Validado");
			}
			else
			{
				Toast("Erro: " + resultado[0]);
			}
		}
		else
		{
			ErroNoServidor = true;
			Toast(www.error);
		}		
		
		VerificandoUsuario = false;
	}

	public IEnumerator VerificaLogin (string email, string password)
	{
		FazendoLogin = true;
		SessaoValidada = null;
		UsuarioValidado = false;
		ErroNoServidor = false;

		//para evitar disparidade de usuários, limpamos os playerprefs e então compramos os dados de login (email e senha) com os vindos do servidor
		PlayerPrefs.DeleteAll ();
		
		WWWForm form = new WWWForm ();
		
		// Email and password are each encrypted, then the serialized LoginData holding them is
		// encrypted again before posting.
		string _emailEncrypted = V_Lib.V_Extension.Encrypt (email);
		string _senhaEncrypted = V_Lib.V_Extension.Encrypt (password);
		LoginData data = new LoginData ()
		{
			 email = _emailEncrypted,
			 senha = _senhaEncrypted
		};

		form.AddField ("data", data.XmlSerialize<LoginData>().Encrypt ());
		WWW www = new WWW (WebServiceHost + "VerificaLogin", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			string[] resultado = www.text.ReadXmlString ();
			if (resultado[0].Equals("OK"))
			{
				try 
				{
					UsuarioValidado = true;
					// Reply entries 1 and 2 are the user id and the identifier. The session id
					// stays empty until PegaSessao fills it.
					PersistentData log = new PersistentData ()
					{
						UsuarioId = int.Parse (resultado[1]),
						Identificador = resultado[2],
						SessaoId = string.Empty
					};
					string serLog = log.XmlSerialize<PersistentData>();
					Debug.Log("serializou o log com sucesso");
					PlayerPrefs.SetString (PlayerDataKey, serLog.Encrypt ());
					Toast("UsuarioId: " + resultado[1] + " Identificador: " + resultado[2]);
				} 
				catch (Exception e) 
				{
					// A non-numeric user id makes int.Parse throw; the message is shown and
					// nothing is saved to PlayerPrefs.
					Toast(e.Message);
					Debug.Log("Exception Error: " + e.Message);
				}
			}
			else
			{
				Toast("Erro: " + resultado[0]);
			}
		}
		else
		{
			// Only transport failures set ErroNoServidor; a refused login just shows the reply.
			ErroNoServidor = true;
			Toast(www.error);
			Debug.Log("WWW error: " + www.error);
		}

		FazendoLogin = false;
	}

	public IEnumerator PegaPlacarUsuario ()
	{
		PegandoPlacar = true;
		// A locally stored table takes priority, and the server is contacted only when none is
		// saved.
		string placaresEncrypted = PlayerPrefs.GetString (PlayerScoreKey);
		PlacarCategoriaList placaresBaixados = new PlacarCategoriaList();
		bool placarBaixado = false;
		bool placarCriado = false;
		if (string.IsNullOrEmpty (placaresEncrypted))
		{
			WWWForm form = new WWWForm ();
			form.AddField ("data", PlayerPrefs.GetString (PlayerDataKey));
			
			WWW www = new WWW (WebServiceHost + "PegaPlacarUsuario", form);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				string[] resultado = www.text.ReadXmlString ();
				if (resultado[0].Equals("OK"))
				{
					// OK carries the encrypted score list as the second reply entry.
					string placar = resultado[1].Decrypt ();
					placaresBaixados.lista = placar.XmlDeserialize<List<PlacarCategoria>> ();
					placarBaixado = true;
				}
				else if (resultado[0].Equals("Empty"))
				{
					// Empty means the server has no scores, so a zero score is built for each
					// category known to XmlController under the stored user id.
					placarCriado = true;
					placaresBaixados = new PlacarCategoriaList();
					placaresBaixados.lista = new List<PlacarCategoria>();
					int id = PlayerPrefs.GetString (PlayerDataKey).Decrypt ().XmlDeserialize<PersistentData> ().UsuarioId;
					// The loop condition calls GetXmlController first, which fills _xmlController
					// before the body reads it.
					for (int i = 0; i < GetXmlController().Categorias.Count; i++)
					{
						PlacarCategoria placar = new PlacarCategoria 
						{
							UsuarioId = id,
							CategoriaId = _xmlController.Categorias[i].CategoriaId,
							Placar = 0
						};
						placaresBaixados.lista.Add(placar);
					}
				}
				else
				{
					// A null table marks failure for the check below.
					placaresBaixados = null;
					Toast("Erro: " + resultado[0]);
				}
			}
			else
			{
				placaresBaixados = null;
				Toast("Falha WWW: " + www.error);
			}
		}
		else
		{
			string placarDecrypted = placaresEncrypted.Decrypt ();
			placaresBaixados = placarDecrypted.XmlDeserialize<PlacarCategoriaList> ();
		}

		if (placaresBaixados == null)
		{
			ErroNoServidor = true;
			Toast("Falha ao obter placar");
		}
		else
		{
			PlacarUsuarioCategoria = placaresBaixados;
			// Only data that did not come from PlayerPrefs is written back, so a loaded table is
			// not saved again.
			if (placarBaixado || placarCriado)
			{
				PlayerPrefs.SetString (PlayerScoreKey, PlacarUsuarioCategoria.XmlSerialize<PlacarCategoriaList>().Encrypt ());
			}
			Toast("Placar Atualizado!");
		}

		
		PegandoPlacar = false;
	}
	#endregion			
	#endregion

	public void EncerrarSessao()
	{
		// Logs out by wiping every PlayerPrefs entry, including the saved score table, resetting
		// the login flags and returning to the login screen.
		PlayerPrefs.DeleteAll ();
		FazendoLogin = false;
		SessaoValidada = null;
		UsuarioValidado = false;
		ErroNoServidor = false;
		_telaLogin.LimparCampos ();
		GetXmlController ().RecarregaArquivosCadastro ();
		SetaTela (TelasEnum.Login);
	}

	#region OnGUI

	void OnGUI()
	{
		// A negative depth draws this GUI above other OnGUI layers.
		GUI.depth = -999;
		_toastStyle = new GUIStyle (GUI.skin.label);
		_toastStyle.fontSize = (int)(14 * ScreenResolution.PropWidth);
		_toastStyle.padding = new RectOffset ((int)(10 * ScreenResolution.PropWidth),(int)(5 * ScreenResolution.PropWidth), 0, 0);
		_toastStyle.alignment = TextAnchor.MiddleLeft;
		// The toast size is the texture size scaled by the screen proportions from
		// ScreenResolution.
		_rectToast = new Rect (0,0,TexToast.width * ScreenResolution.PropWidth,TexToast.height * ScreenResolution.PropHeight);
		if (_timerToast > 0)
		{
			// The slide-in moves x from minus the width, off-screen left, to 0 as _timerToastUp
			// rises.
			_rectToast.x = Mathf.Lerp (-_rectToast.width, 0, _timerToastUp);
			GUI.DrawTexture (_rectToast, TexToast);
			GUI.color = Color.black;
			GUI.Label (_rectToast, _toast, _toastStyle);
		}
		else if (_timerToastDown > 0)
		{
			// The slide-out follows the falling _timerToastDown, so the toast moves back
			// off-screen left.
			_rectToast.x = Mathf.Lerp (-_rectToast.width, 0, _timerToastDown);
			GUI.DrawTexture (_rectToast, TexToast);
			GUI.color = Color.black;
			GUI.Label (_rectToast, _toast, _toastStyle);
		}
	}

	#endregion

	#region MonoBehavior messages

	public RectTransform rtCompensador;
	public CanvasScaler canvasScaler;

	void Update ()
	{
		//não mostramos o input quando a área de transferencia compensa a tela
		if (TouchScreenKeyboard.visible)
		{
			// While the on-screen keyboard is up, the CanvasScaler is turned off and its current
			// scale is copied to rtCompensador, so the UI keeps its size. Once the keyboard hides,
			// the compensator scale is reset and the scaler restored.
			if (canvasScaler.enabled)
			{
				Vector3 scale = canvasScaler.transform.localScale;
				canvasScaler.enabled = false;
				rtCompensador.transform.localScale = scale;
			}
		}
		else
		{
			if (!canvasScaler.enabled)
			{
				rtCompensador.transform.localScale = new Vector3 (1,1,1);
				canvasScaler.enabled = true;
			}
		}

		#region toast

		if (_timerToast > 0)
		{
			// The display countdown starts only after the slide-in reaches 1. When it drops below
			// zero, the slide-out starts at 1.
			if (_timerToastUp < 1)
			{
				_timerToastUp += Time.deltaTime;
			}
			else
			{
				_timerToast -= Time.deltaTime;
			}

			if (_timerToast < 0)
			{
				_timerToastUp = 0;
				_timerToastDown = 1;
			}
		}
		else if (_timerToastDown > 0)
		{
			_timerToastDown -= Time.deltaTime;
		}

		#endregion toast

		#region mouse -> touche

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On mobile the position updates only with exactly one touch; otherwise the last value
			// is kept.
			if (Input.touchCount == 1)
			{
				_mousePos = Input.GetTouch (0).position;
				// Screen y grows upward from the bottom while GUI y grows downward from the top,
				// so y is flipped: with a height of 800, a touch at y 100 becomes 700.
				_mousePos.y = Screen.height - MousePos.y;
			}
		}
		else
		{
			_mousePos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y); 
			_mousePos.y = Screen.height - MousePos.y;
		}

		#endregion touche touche
	}

	#endregion

	#region funcionalidades múltiplas

	#region button rotines

	public void ButtonRotine (Rect rect, ref bool state)
	{
		// Plays the click sound when the pointer enters the rect and the unclick sound when it
		// leaves, and stays silent while the state is unchanged.
		bool stateOld = state;
		state = false;
		state = TestaMouse (rect);
		if (state != stateOld)
		{
			_audioController.PlayEffect (state ? _audioController.sfxClick : _audioController.sfxUnclick);
		}
	}

	public bool TestaMouse (Rect rect)
	{
		// Strict comparisons exclude the edges: for x 10 and width 20, only x values between 10
		// and 30 exclusive count as inside.
		if (MousePos.x > rect.x)
		{
			if (MousePos.x < rect.x + rect.width)
			{
				if (MousePos.y > rect.y)
				{
					if (MousePos.y < rect.y + rect.height)
					{
						return true;
					}
				}				
			}
		}
		return false;
	}

	#endregion

	#region Controller

	public void SetaTela (TelasEnum tela)
	{
		// Which screens close depends on the previous TelaAtual, which is updated only at the end
		// so each case can read the old value.
		switch (tela) 
		{
			#region abertura
		case TelasEnum.Abertura:
			// Coming back from credits or categories uses the lighter SimpleInit; any other origin
			// runs the full Init.
			if (TelaAtual == TelasEnum.Creditos || TelaAtual == TelasEnum.Categorias)
			{
				GetTelaAbertura ().SimpleInit ();
			}
			else
			{
				GetTelaAbertura ().Init ();
			}
			GetTelaCategorias ().Close ();
			GetTelaCreditos ().Close ();
			GetTelaLogin ().Finish ();
			GetTelaCadastro ().Close ();
			break;
			#endregion
			#region categorias
		case TelasEnum.Categorias:
			GetTelaCategorias ().Init ();
			// From the opening screen the opening is closed; from any other screen the results
			// screen is closed.
			if (TelaAtual == TelasEnum.Abertura)
			{
				GetTelaAbertura ().Close ();
			}
			else
			{
				GetTelaResultados ().Close ();
			}
			break;
			#endregion
			#region perguntas
		case TelasEnum.Perguntas:
			GetTelaPerguntas ().Init ();
			if (TelaAtual == TelasEnum.Categorias)
			{
				GetTelaCategorias ().Close ();
			}
			else
			{
				GetTelaResultados ().Close ();
			}
			break;
			#endregion
			#region resultados
		case TelasEnum.Resultados:
			GetTelaPerguntas ().Close ();
			GetTelaResultados ().Init ();
			break;
			#endregion
			#region Creditos
		case TelasEnum.Creditos:
			GetTelaCreditos ().Open ();
			GetTelaAbertura ().Close ();
			break;
			#endregion
			#region Login
		case TelasEnum.Login:
			GetTelaAbertura ().Close();
			GetTelaCadastro().Close();
			GetTelaLogin().Init();
			break;
			#endregion
			#region Cadastro
		case TelasEnum.Cadastro:
			GetTelaLogin().Finish();
			GetTelaCadastro().Init();
			break;
			#endregion
		default:
			break;
		}
		TelaAtual = tela;
	}

	#endregion

	#region Controles

	public static GameController GetInstance ()
	{
		if (_instance == null)
		{
			// Looks up the object tagged GameController once and caches its component in the
			// static field.
			_instance = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		}
		return _instance;
	}

	public ConexaoController GetConexaoController()
	{
		if (_conexaoController == null)
		{
			// Searches the singleton's children, not necessarily this object's, and caches the
			// result for later calls.
			_conexaoController = GetInstance().GetComponentInChildren<ConexaoController>();
		}
		return _conexaoController;
	}

	public AudioController GetAudioController ()
	{
		if (_audioController == null)
		{
			_audioController = GetInstance().GetComponentInChildren<AudioController>();
		}
		return _audioController;
	}

	public XmlController GetXmlController ()
	{
		if (_xmlController == null)
		{
			_xmlController = GetInstance ().GetComponentInChildren<XmlController> ();
		}
		return _xmlController;
	}

	#endregion

	#region Telas

	private EscreveCadastro GetTelaCadastro ()
	{
		// The screen getters follow the same lazy lookup among the singleton's children.
		if (_telaCadastro == null)
		{
			_telaCadastro = GetInstance ().GetComponentInChildren<EscreveCadastro> ();
		}
		return _telaCadastro;
	}

	private EscreveLogin GetTelaLogin ()
	{
		if (_telaLogin == null)
		{
			_telaLogin = GetInstance ().GetComponentInChildren<EscreveLogin> ();
		}
		return _telaLogin;
	}

	private EscreveCreditos GetTelaCreditos ()
	{
		if (_telaCreditos == null)
		{
			_telaCreditos = GetInstance().GetComponentInChildren<EscreveCreditos>();
		}
		return _telaCreditos;
	}
	
	private EscreveAbertura GetTelaAbertura()
	{
		if (_telaAbertura == null)
		{
			_telaAbertura = GetInstance().GetComponentInChildren<EscreveAbertura>();
		}
		return _telaAbertura;
	}
	
	private EscreveCategorias GetTelaCategorias()
	{
		if (_telaCategorias == null)
		{
			_telaCategorias = GetInstance().GetComponentInChildren<EscreveCategorias>();
		}
		return _telaCategorias;
	}

	private EscrevePerguntas GetTelaPerguntas()
	{
		if (_telaPerguntas == null)
		{
			_telaPerguntas = GetInstance().GetComponentInChildren<EscrevePerguntas>();
		}
		return _telaPerguntas;
	}

	private EscreveResultados GetTelaResultados()
	{
		if (_telaResultados == null)
		{
			_telaResultados = GetInstance().GetComponentInChildren<EscreveResultados>();
		}
		return _telaResultados;
	}
	#endregion

	#endregion

	#endregion
}
