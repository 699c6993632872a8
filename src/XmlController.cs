/*
 * Loads two groups of data in coroutines: the registration lookup lists (professions, countries,
 * states, cities) and the game data (categories and one question set per category). Each item is
 * fetched from the web service when GameController reports an outdated session or the cached file
 * is missing, and otherwise read from the cache under persistentDataPath/XML. A fetched reply must
 * be XML whose first element is "OK" and whose second is an encrypted payload. That payload is
 * decrypted for use but cached still encrypted, so cache reads decrypt it again. The first failure
 * sets LoadFalhou and skips the rest, yet the matching completion flag is still raised at the end,
 * so callers check LoadFalhou after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using V_Lib;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Linq;

public class XmlController : MonoBehaviour
{
    /// <summary>
    /// Set true in Awake so no load looks pending before the first one starts. It is false only
    /// while CarregaArquivosJogo runs.
    /// </summary>
    public bool LoadJogoCompleto { get; private set; }
    public bool LoadCadastroCompleto { get; private set; }
    /// <summary>
    /// Shared by both loaders, and either one resets it when it starts. Read it only after the
    /// matching completion flag turns true.
    /// </summary>
    public bool LoadFalhou { get; private set; }

    /// <summary>
    /// Index into Categorias and QuestoesRaw after the "Bonus" entry has been removed. It starts at
    /// 0.
    /// </summary>
    public int CategoriaAtual { get; private set; }

    public List<Categoria> Categorias { get; private set; }

    public List<Questao> QuestoesCategoriaAtual { get; private set; }
    public List<Questao> QuestoesBonus { get; private set; }

    public List<Profissao> Profissoes { get; private set; }

    public List<Pais> Paises { get; private set; }

    public List<Estado> Estados { get; private set; }

    public List<Cidade> Cidades { get; private set; }

    /// <summary>
    /// Decrypted question XML, one entry per category in the same order as Categorias. LoadQuestoes
    /// deserializes one entry only when it is selected.
    /// </summary>
    public List<string> QuestoesRaw { get; private set; }

    /// <summary>
    /// These guards stop a second copy of the same coroutine from starting while one is running.
    /// </summary>
    private bool _isLoadingJogo;
    private bool _isLoadingCadastro;

    private void Awake()
    {
        LoadJogoCompleto = true;
    }
    /// <summary>
    /// Valid only after a successful game load, and categoria must be below QuestoesRaw.Count. For
    /// example, with server categories [A, Bonus, C], QuestoesRaw becomes [A, C] and
    /// LoadQuestoes(1) loads C's questions.
    /// </summary>
    public void LoadQuestoes(int categoria)
    {
        CategoriaAtual = categoria;
        QuestoesCategoriaAtual = QuestoesRaw[categoria].XmlDeserialize<List<Questao>>();
    }

    /// <summary>
    /// Does nothing while a game load is already running.
    /// </summary>
    public void RecarregaArquivosJogo()
    {
        if (_isLoadingJogo) return;

        StartCoroutine(CarregaArquivosJogo());
    }
    public void RecarregaArquivosCadastro()
    {
        if (_isLoadingCadastro) return;

        StartCoroutine(CarregaArquivosCadastro());
    }

    /// <summary>
    /// Loads professions, countries, states and cities in that order. Each step runs only if every
    /// earlier step succeeded.
    /// </summary>
    private IEnumerator CarregaArquivosCadastro()
    {
        // Clearing LoadFalhou here also clears a failure left by CarregaArquivosJogo.
        LoadCadastroCompleto = LoadFalhou = false;
        _isLoadingCadastro = true;

        string path = Application.persistentDataPath + "/XML/";

        GameController gc = GameController.GetInstance();

        if (!LoadFalhou)
        {
            // Fetches when the session is outdated or no cache exists, and otherwise uses the
            // cache.
            if (gc.SessaoDesatualizada || !File.Exists(path + "XML_Profissoes.xml"))
            {
                WWWForm form = new WWWForm();
                // The request carries a single fixed "data" field.
                form.AddField("data", "YOUR_PROFESSIONS_SERVICE_TOKEN");

                WWW www = new WWW("http://quizservice.example/webservices/WebService.asmx/PegaProfissoes", form);

                // Time.deltaTime is subtracted each frame until 5 seconds have passed (about 300
                // frames at 60 fps). With Time.timeScale at 0, deltaTime is 0 and only completion
                // ends the wait.
                float timer = 5f;
                while (!www.isDone && timer > 0)
                {
                    timer -= Time.deltaTime;
                    yield return null;
                }

                // Success needs time left, no error text and at least one byte. A reply that
                // arrives on the frame the timer runs out counts as a failure.
                if (timer > 0 && string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
                {
                    string[] data = www.text.ReadXmlString();

                    if (data[0].Equals("OK"))
                    {
                        // Decrypt uses its default key here. string.Compare orders names by
                        // culture, and a null Nome sorts first.
                        Profissoes = data[1].Decrypt().XmlDeserialize<List<Profissao>>();
                        Profissoes.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                        // The cached copy is the encrypted payload, which is why the cache branch
                        // decrypts again.
                        XmlHelper.CreateXML(path, "XML_Profissoes.xml", data[1]);
                    }
                    else
                    {
                        // On a non-"OK" status, the first element carries the server's message.
                        Debug.Log(data[0]);
                        LoadFalhou = true;
                    }

                }
                else
                {
                    // Timeout, network error or empty reply.
                    LoadFalhou = true;
                    if (!string.IsNullOrEmpty(www.error))
                        Debug.Log("Falha WWW: " + www.error);
                }
            }
            else
            {
                string xmlEncrypted = string.Empty;

                // A missing cache file fails this step, and the remaining steps are skipped.
                if (XmlHelper.LoadXML(path + "XML_Profissoes.xml", ref xmlEncrypted))
                {
                    Profissoes = xmlEncrypted.Decrypt().XmlDeserialize<List<Profissao>>();
                    Profissoes.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                }
                else
                {
                    Debug.Log("Não encontrou o XML.");
                    LoadFalhou = true;
                }

            }
        }

        if (!LoadFalhou)
        {
            // Countries follow the same fetch-or-cache pattern as professions.
            if (gc.SessaoDesatualizada || !File.Exists(path + "XML_Pais.xml"))
            {
                WWWForm form = new WWWForm();
                form.AddField("data", "YOUR_COUNTRIES_SERVICE_TOKEN");

                WWW www = new WWW("http://quizservice.example/webservices/WebService.asmx/PegaPaises", form);

                float timer = 5f;
                while (!www.isDone && timer > 0)
                {
                    timer -= Time.deltaTime;
                    yield return null;
                }

                if (timer > 0 && string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
                {
                    string[] data = www.text.ReadXmlString();

                    if (data[0].Equals("OK"))
                    {
                        Paises = data[1].Decrypt().XmlDeserialize<List<Pais>>();
                        Paises.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                        XmlHelper.CreateXML(path, "XML_Pais.xml", data[1]);
                    }
                    else
                    {
                        Debug.Log(data[0]);
                        LoadFalhou = true;
                    }

                }
                else
                {
                    LoadFalhou = true;
                    if (!string.IsNullOrEmpty(www.error))
                        Debug.Log("Falha WWW: " + www.error);
                }
            }
            else
            {
                string xmlEncrypted = string.Empty;

                if (XmlHelper.LoadXML(path + "XML_Pais.xml", ref xmlEncrypted))
                {
                    Paises = xmlEncrypted.Decrypt().XmlDeserialize<List<Pais>>();
                    Paises.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                }
                else
                    LoadFalhou = true;
            }
        }

        if (!LoadFalhou)
        {
            // States follow the same pattern.
            if (gc.SessaoDesatualizada || !File.Exists(path + "XML_Estado.xml"))
            {
                WWWForm form = new WWWForm();
                form.AddField("data", "YOUR_STATES_SERVICE_TOKEN");

                WWW www = new WWW("http://quizservice.example/webservices/WebService.asmx/PegaEstados", form);

                float timer = 5f;
                while (!www.isDone && timer > 0)
                {
                    timer -= Time.deltaTime;
                    yield return null;
                }

                if (timer > 0 && string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
                {
                    string[] data = www.text.ReadXmlString();

                    if (data[0].Equals("OK"))
                    {
                        Estados = data[1].Decrypt().XmlDeserialize<List<Estado>>();
                        Estados.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                        XmlHelper.CreateXML(path, "XML_Estado.xml", data[1]);
                    }
                    else
                    {
                        Debug.Log(data[0]);
                        LoadFalhou = true;
                    }

                }
                else
                {
                    LoadFalhou = true;
                    if (!string.IsNullOrEmpty(www.error))
                        Debug.Log("Falha WWW: " + www.error);
                }
            }
            else
            {
                string xmlEncrypted = string.Empty;

                if (XmlHelper.LoadXML(path + "XML_Estado.xml", ref xmlEncrypted))
                {
                    Estados = xmlEncrypted.Decrypt().XmlDeserialize<List<Estado>>();
                    Estados.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                }
                else
                    LoadFalhou = true;
            }

        }

        if (!LoadFalhou)
        {
            // Cities follow the same pattern.
            if (gc.SessaoDesatualizada || !File.Exists(path + "XML_Cidade.xml"))
            {
                WWWForm form = new WWWForm();
                form.AddField("data", "YOUR_CITIES_SERVICE_TOKEN");

                WWW www = new WWW("http://quizservice.example/webservices/WebService.asmx/PegaCidades", form);

                float timer = 5f;
                while (!www.isDone && timer > 0)
                {
                    timer -= Time.deltaTime;
                    yield return null;
                }

                if (timer > 0 && string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
                {
                    string[] data = www.text.ReadXmlString();
                    if (data[0].Equals("OK"))
                    {
                        Cidades = data[1].Decrypt().XmlDeserialize<List<Cidade>>();
                        Cidades.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                        XmlHelper.CreateXML(path, "XML_Cidade.xml", data[1]);
                    }
                    else
                    {
                        Debug.Log(data[0]);
                        LoadFalhou = true;
                    }

                }
                else
                {
                    LoadFalhou = true;
                    if (!string.IsNullOrEmpty(www.error))
                        Debug.Log("Falha WWW: " + www.error);
                }
            }
            else
            {
                string xmlEncrypted = string.Empty;

                if (XmlHelper.LoadXML(path + "XML_Cidade.xml", ref xmlEncrypted))
                {
                    Cidades = xmlEncrypted.Decrypt().XmlDeserialize<List<Cidade>>();
                    Cidades.Sort((x, y) => string.Compare(x.Nome, y.Nome));
                }
                else
                    LoadFalhou = true;
            }

        }

        // After a failure, a session refresh is started if the session is outdated. The loop then
        // waits for any refresh still running before completion is reported.
        if (LoadFalhou)
        {
            if (gc.SessaoDesatualizada)
            {
                StartCoroutine(gc.AtualizaSessao());
            }

            while (gc.AtualizandoSessao)
            {
                yield return null;
            }
        }


        // Raised on both success and failure, which is why LoadFalhou must be checked.
        LoadCadastroCompleto = true;
        _isLoadingCadastro = false;


    }
    /// <summary>
    /// Loads categories first, then the questions for each category, then moves "Bonus" out of the
    /// regular lists and deserializes the current category.
    /// </summary>
    private IEnumerator CarregaArquivosJogo()
    {
        LoadJogoCompleto = LoadFalhou = false;
        _isLoadingJogo = true;

        string path = Application.persistentDataPath + "/XML/";
        GameController gc = GameController.GetInstance();

        #region Carregar as Categorias
        if (gc.SessaoDesatualizada || !File.Exists(path + "XML_Categorias.xml"))
        {
            WWWForm form = new WWWForm();

            // Unlike the registration requests, these send the player data kept in PlayerPrefs.
            form.AddField("data", PlayerPrefs.GetString(GameController.PlayerDataKey));

            WWW www = new WWW("https://quizservice.example/webservices/WebService.asmx/PegaCategorias", form);

            float timer = 5f;
            while (!www.isDone && timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            if (timer > 0 && string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
            {
                string[] data = www.text.ReadXmlString();

                if (data[0].Equals("OK"))
                {
                    // Categories are not sorted, so the server order is kept. QuestoesRaw is
                    // filled in this same order, and LoadQuestoes relies on that alignment.
                    Categorias = data[1].Decrypt().XmlDeserialize<List<Categoria>>();
                    XmlHelper.CreateXML(path, "XML_Categorias.xml", data[1]);
                }
                else
                {
                    Debug.Log(data[0]);
                    LoadFalhou = true;
                }
            }
            else
            {
                LoadFalhou = true;
                if (!string.IsNullOrEmpty(www.error))
                    Debug.Log("Falha WWW: " + www.error);
            }
        }
        else
        {
            string xmlEncrypted = string.Empty;

            if (XmlHelper.LoadXML(path + "XML_Categorias.xml", ref xmlEncrypted))
            {
                Categorias = xmlEncrypted.Decrypt().XmlDeserialize<List<Categoria>>();
            }
            else
                LoadFalhou = true;
        }
        #endregion

        #region Carregar as Questoses
        if (!LoadFalhou)
        {
            // Rebuilt on every load, so entries from an earlier load never mix with new ones.
            QuestoesRaw = new List<string>();

            for (int i = 0; i < Categorias.Count; i++)
            {
                // Each category has its own cache file keyed by CategoriaId, for example
                // XML_Questoes_7.xml for id 7.
                if (gc.SessaoDesatualizada || !File.Exists(path + "XML_Questoes_" + Categorias[i].CategoriaId + ".xml"))
                {
                    WWWForm form = new WWWForm();
                    form.AddField("categoriaId", Categorias[i].CategoriaId);
                    form.AddField("data", PlayerPrefs.GetString(GameController.PlayerDataKey));

                    WWW www = new WWW("https://quizservice.example/webservices/WebService.asmx/PegaQuestoes", form);

                    float timer = 5f;
                    while (!www.isDone && timer > 0)
                    {
                        timer -= Time.deltaTime;
                        yield return null;
                    }

                    if (timer > 0 && string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
                    {
                        string[] data = www.text.ReadXmlString();

                        if (data[0].Equals("OK"))
                        {
                            // Keeps the decrypted XML text and leaves deserialization to
                            // LoadQuestoes.
                            QuestoesRaw.Add(data[1].Decrypt());
                            XmlHelper.CreateXML(path, "XML_Questoes_" + Categorias[i].CategoriaId + ".xml",
                                data[1]);
                        }
                        else
                        {
                            Debug.Log(data[0]);
                            LoadFalhou = true;
                            // Breaking stops the remaining categories. QuestoesRaw is then shorter
                            // than Categorias, and LoadFalhou skips the bonus step.
                            break;
                        }
                    }
                    else
                    {
                        LoadFalhou = true;
                        if (!string.IsNullOrEmpty(www.error))
                            Debug.Log("Falha WWW: " + www.error);

                        break;
                    }
                }
                else
                {
                    string xmlEncrypted = string.Empty;

                    if (XmlHelper.LoadXML(path + "XML_Questoes_" + Categorias[i].CategoriaId + ".xml", ref xmlEncrypted))
                    {
                        QuestoesRaw.Add(xmlEncrypted.Decrypt());
                    }
                    else
                    {
                        LoadFalhou = true;
                        break;
                    }
                }
            }
        }
        #endregion

        #region Extrair o Bonus e Carregar as Questoes
        if (!LoadFalhou)
        {
            // First throws if no category is named exactly "Bonus". IndexOf finds that same
            // object, and the same index is removed from both lists to keep them aligned. For
            // example, [Geral, Bonus, Historia] gives bonusId 1 and leaves [Geral, Historia].
            int bonusId = Categorias.IndexOf(Categorias.First(x => x.Nome.Equals("Bonus")));
            Categorias.RemoveAt(bonusId);

            QuestoesBonus = QuestoesRaw[bonusId].XmlDeserialize<List<Questao>>();
            QuestoesRaw.RemoveAt(bonusId);

            // The previous CategoriaAtual must still be a valid index after the removal.
            LoadQuestoes(CategoriaAtual);

            // After a successful load, an outdated session is refreshed, and completion waits for
            // the refresh to finish.
            if (gc.SessaoDesatualizada)
            {
                StartCoroutine(gc.AtualizaSessao());
            }

            while (gc.AtualizandoSessao)
            {
                yield return null;
            }
        }

        #endregion

        // Raised on both success and failure.
        LoadJogoCompleto = true;
        _isLoadingJogo = false;
    }
}

/// <summary>
/// XmlSerializer writes public fields and properties. The [Serializable] attribute is not what it
/// uses.
/// </summary>
[Serializable]
public class Categoria
{
    public int CategoriaId;
    public string Nome;
}

[Serializable]
public class Cidade
{
    public int CidadeId { get; set; }

    public int EstadoId { get; set; }

    public string Nome { get; set; }
}

[Serializable]
public class Estado
{
    public int EstadoId { get; set; }

    public string Nome { get; set; }

    public string Sigla { get; set; }
}

[Serializable]
public class Pais
{
    public int PaisId { get; set; }
    public string Nome { get; set; }
    public string Sigla { get; set; }
}

[Serializable]
public class LogPartida
{
    public int PlayerId;
    public int PartidaLogId;
    public DateTime DataHoraFim;
    public float Latitude;
    public float Longitude;
    public int CategoriaId;
    public int[] QuestoesId;
    public bool[] RespostasCertas;
    public int[] RespostasId;
    public int TotalPontos;
    public int ComboMax;
    public int TempoTotal;
    public float TempoMedio;
}

[Serializable]
public class LoginData
{
    public string email;
    public string senha;
}

[Serializable]
public class PersistentData
{
    public int UsuarioId;
    public string Identificador;
    public string SessaoId;
}

[Serializable]
public class PlacarCategoriaList
{
    public List<PlacarCategoria> lista;
}

[Serializable]
public class PlacarCategoria
{
    public int UsuarioId;
    public int CategoriaId;
    public int Placar;
}

[Serializable]
public class Profissao
{
    public int ProfissaoId { get; set; }

    public string Nome { get; set; }
}

/// <summary>
/// A public parameterless constructor is needed both by XmlSerializer and by the new() constraint
/// on XmlDeserialize.
/// </summary>
[Serializable]
public class Questao
{
    public int QuestaoId;
    public int CategoriaId;
    public string Pergunta;
    /// <summary>
    /// Resposta and RespostaId are parallel lists. Copy indexes both with the same position, so
    /// RespostaId needs at least as many entries as Resposta.
    /// </summary>
    public List<string> Resposta;
    public List<int> RespostaId;
    public int RespostaCorreta;

    /// <summary>
    /// Fields marked XmlIgnore are never written to or read from XML, so they start false after
    /// deserialization.
    /// </summary>
    [XmlIgnore]
    public bool fold;

    [XmlIgnore]
    public bool confirma;

    public Questao()
    {

    }

    /// <summary>
    /// Builds new lists so that later changes to the copy's answers leave the original untouched.
    /// The XmlIgnore flags are not copied and stay false.
    /// </summary>
    public Questao Copy()
    {
        Questao q = new Questao();
        q.QuestaoId = QuestaoId;
        q.CategoriaId = CategoriaId;
        q.Pergunta = Pergunta;
        q.Resposta = new List<string>();
        q.RespostaId = new List<int>();
        q.RespostaCorreta = RespostaCorreta;

        for (int i = 0; i < Resposta.Count; i++)
        {
            q.Resposta.Add(Resposta[i]);
            q.RespostaId.Add(RespostaId[i]);
        }

        return q;
    }
}

public class RespostaTemp
{
    public int id;
    public int dbId;
    public float random;
    public string resposta;
    public bool certa;
}

[Serializable]
public class Usuario
{
    public int UsuarioId { get; set; }

    public string Email { get; set; }

    public string Senha { get; set; }

    public string Nome { get; set; }

    public string Sobrenome { get; set; }

    public DateTime? DataNascimento { get; set; }

    public string Sexo { get; set; }

    public int? ProfissaoId { get; set; }

    public int? PaisId { get; set; }

    public int? EstadoId { get; set; }

    public int? CidadeId { get; set; }

    public string FacebookId { get; set; }

    /// <summary>
    /// Checks fields in a fixed order and returns the first error message, or an empty string when
    /// everything passes.
    /// </summary>
    public string ValidaDados()
    {
        if (string.IsNullOrEmpty(Email))
            return "Por favor, preencha o campo 'E-Mail'";
        else
        {
            if (!Email.IsValidEmail())
                return "E-Mail Inválido!";
        }

        if (string.IsNullOrEmpty(Senha))
            return "Por favor, preencha o campo 'Senha'";
        // Spaces are removed before counting, so "ab c d e" counts as 5 characters and is
        // rejected.
        if (Senha.Replace(" ", string.Empty).Length < 6)
            return "A 'Senha' precisa de pelo menos 6 dígitos!";

        if (string.IsNullOrEmpty(Nome))
            return "Por favor, preencha o campo 'Nome'";

        // A name made only of spaces is rejected here after passing the empty check.
        if (Nome.Replace(" ", string.Empty).Length < 1)
            return "Por favor, preencha o campo 'Nome'";

        if (string.IsNullOrEmpty(Sobrenome))
            return "Por favor, preencha o campo 'Sobrenome'";

        if (Sobrenome.Replace(" ", string.Empty).Length < 1)
            return "Por favor, preencha o campo 'Sobrenome'";

        // A missing birth date is accepted. Today's date passes, and only a date after today is
        // rejected.
        if (DataNascimento != null)
        {
            if (DataNascimento > DateTime.Today)
                return "Por favor, entre com uma Data de Nascimento válida";
        }

        return string.Empty;
    }
}
