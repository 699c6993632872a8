/*
 * Checks internet access by downloading a fixed external page in a coroutine. Testando is true
 * while the check runs, and Conectado holds the result.
 */
using UnityEngine;
using System.Collections;

public class ConexaoController : MonoBehaviour 
{
	private const string IP = "203.0.113.4";
	private const float TimeOut = 10f;
	#region fields

	private string log;

	#endregion fields
	#region properties

	public bool Testando
	{
		get;
		private set;
	}

	public bool Conectado
	{
		get;
		private set;
	}

	#endregion
	#region methods
	
	public void TestaConexao()
	{
		StartCoroutine (Testar());
	}

	IEnumerator Testar()
	{
		log = "Teste Iniciado";

		Testando = true;
		// Connected is assumed at the start and set false if nothing was downloaded or the request
		// reported an error.
		Conectado = true;

		WWW w = new WWW("https://www.google.com/");
		yield return w;

		if (w.bytesDownloaded <= 0)
		{
			Conectado = false;
			log += "\nO ping falhou: 0 bytes downloaded";
		}
		if (!string.IsNullOrEmpty(w.error))
		{
			Conectado = false;
			log += "\nO ping falhou: " + w.error;
		}

		log += "\nConectado: " + Conectado;
		// The accumulated log is printed once, after both checks.
		Debug.Log (log);
		Testando = false;
	}

	void OnGUI()
	{
	}
	
	#endregion methods
}
