using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using V_Lib;

public class EscreveCadastro : MonoBehaviour 
{
    #region Vars

    [HideInInspector]
    public Usuario usuarioDados; //Armazena os dados do usuario na hora do cadastro
    
    //Campos de input do formulário do cadastro
    public InputField ifEmail;
    public InputField ifSenha;
    public InputField ifConfSenha;
    public InputField ifNome;
    public InputField ifSobrenome;

    public InputField ifDia, ifAno;

    public Text txtDataNascimento;
    public Text txtSexo;
    public Text txtProfissao;
    public Text txtPais;
    public Text txtUF;
    public Text txtCidade;
    public Text txtMes;

    public Button btCidade;
    public Button btEstado;

    //Lista dos objetos mestre da interface do cadastro
	public GameObject goHolder;
	public GameObject goPanelFecharPesquisa;
	
    public GameObject goBG;
    public GameObject goPanelSexo;
    public GameObject goPanelData;

    public ModalPesquisa modalPesquisa; //Classe que guarda as informações para criar um modal de pesquisa
	
	//Variável a ser utilizada para que no modo de pesquisa o Scroll tenha o mesmo tamanho da imagem de scroll quando a tela é grande
	public Transform trnImageForScroll;

    //Campos de input escondidos por algum objeto (para uma animação)
    public Text txtEmailTemp;
    public Text txtSenhaTemp;
    public Text txtConfSenhaTemp;
    public Text txtNomeTemp;
    public Text txtSobrenomeTemp;

    #endregion

    #region Vars privados

    private GameController _gc;

    //Dados dos modais de pesquisa

    //Dicionario para pesquisa, itens que foram adicionados na criação do objeto
    private Dictionary<int, String> _pesquisaAtual;

    private Dictionary<int, String> _modalSearchResults;
    private List<Int32> _modalListaId;

    //Valores para o input de endereço do usuario
    private Dictionary<int, String> _modalItensProfissao;
    private Dictionary<int, String> _modalItensPais;
    private Dictionary<int, String> _modalItensEstado;
    private Dictionary<Pair<int, int>, String> _modalItensCidade;

    //Identificador de que modelo de modal eu quero criar, porque ele só pode criar um de cada vez
    private ModalCadastro _modal;
    //Os ids da pesquisa pedem uma nullable variable porque ao fechar a janela deles ele leva um id null por segurança
    private Nullable<Int32> _idModal; //Id do modal de pesquisa escolhido
	
	private DateTime _dataEscolhida; //DateTime temporário utilizado para saber com qual data o usuario escolheu

	private bool _dictionaryInitialized; //Usado para saber se o dicionario já foi inicializado ela TEM que ser iniciada aqui porque no awake os dados ainda não foram baixados
	
	private string[] _meses = {"Jan", "Fev", "Mar", "Abr", "Mai", "Jun", "Jul", "Ago", "Set", "Out", "Nov", "Dez"}; //Array a ser utilizado quando o usurário for escolher a data em que nasceu

	private Color _colorDefault; //Cor de "placeholder" utilizado em alguns campos, que também é a cor do texto usado para informar o que é o campo de pesquisa

	private Color _colorUsing;
	
	private XmlController _xc;
    #endregion
    
    private void Awake()
    {
		//****************************
		//Comportamento primordiais na hora de rodar o app 
		_gc = GameController.GetInstance ();
		_xc = _gc.GetXmlController();
		
		// Read before ResetarCampos changes any colour, so it holds the placeholder colour from
		// the scene.
		_colorDefault = ifEmail.placeholder.color;

        //Procura pelo scroll view do modal de pesquisa e grava o tamanho para poder redimensioná-lo caso a janela fique menor do que quando ele já encolheu uma vez antes (olhar no método search)
        modalPesquisa.tamanhoDefault = modalPesquisa.rtScrollHolder.sizeDelta.y;
        //Sempre é iniciado com a data de hoje, mas antes de ir para o banco de dados com a informação formatada do dateTime como string

		_dataEscolhida = DateTime.Today;

        //Começa default, fechando os modais de pesquisa
        BtFecharPesquisa();
    }
    
    /// <summary>
    /// Polls _idModal, which a search result button sets. _idModal stays set after a choice, so the
    /// same value is applied every frame until another search opens or the search is closed.
    /// </summary>
    private void Update()
    {
        switch (_modal)
        {
            //Uso o id do modal para pegar o value que estava armazenado no dictionary string da pesquisa
            case ModalCadastro.profissao:

                if (_idModal.HasValue)
                {
                    usuarioDados.ProfissaoId = _idModal; //usuário recebe o valor inteiro do id da profissão
                    SetarText(_modalItensProfissao[_idModal.Value], ref txtProfissao);
                }
				
				break;

            case ModalCadastro.pais:
                
                if (_idModal.HasValue)
                {
                    usuarioDados.PaisId = _idModal; //usuário recebe o valor inteiro do id do país
                    usuarioDados.EstadoId = usuarioDados.CidadeId = null; //estado e cidade do país anterior não valem mais
                    SetarText(_modalItensPais[_idModal.Value], ref txtPais);
					// Only a country id of 0 or below enables the state button. 0 is the default
					// that ResetarCampos shows as "Brasil".
					btEstado.interactable = !(_idModal > 0); //Se o id do país não for Brasil, impossibilite o acesso ao estado
					btCidade.interactable = false;
					ResetarText("Estado", ref txtUF);
					ResetarText("Cidade", ref txtCidade);
                }
				break;

            case ModalCadastro.estado:
                if (_idModal.HasValue)
                {
                    usuarioDados.EstadoId = _idModal; //usuário recebe o valor inteiro do id do estado
                    usuarioDados.CidadeId = null; //a cidade do estado anterior não vale mais
                    SetarText(_modalItensEstado[_idModal.Value], ref txtUF);
					btCidade.interactable = true;
					ResetarText("Cidade", ref txtCidade);
                }
				break;

            case ModalCadastro.cidade:
                if (_idModal.HasValue)
                {
                    usuarioDados.CidadeId = _idModal; //usuário recebe o valor inteiro do id da cidade
                    // The state id is always set here, because btCidade is enabled only after a
                    // state has been chosen.
                    SetarText(_modalItensCidade[new Pair<int, int>(usuarioDados.EstadoId.Value, _idModal.Value)], ref txtCidade);
                }
                break;
        }
    }

    private void LateUpdate()
    {
    }

    public void OnEndEdit()
    {
    }

    public void Close()
    {
        enabled = false;
        goHolder.SetActive(false);
        goPanelSexo.SetActive(false);
        goPanelFecharPesquisa.SetActive(false);
        modalPesquisa.gameObject.SetActive(false);
    }

    public void Init()
    {
        enabled = true;
        goHolder.SetActive(true);
        goPanelSexo.SetActive(false);
        goPanelFecharPesquisa.SetActive(false);
        modalPesquisa.gameObject.SetActive(false);
       
		//Manda as medidas da imagem do painel de pesquisa para o rectTransform dela, para ele sempre cobrir a tela toda (incluindo nos ipads e ipones)
		goPanelFecharPesquisa.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		
		//Faz a correção no tamanho do scroll dos arquivos quando o app vai para o ipad
		trnImageForScroll.localScale = new Vector3(_gc.canvasScaler.transform.localScale.x, 1, 1);

        //Usa os dados baixados pelo XmlController para inicializar os combobox do modal
        if (_dictionaryInitialized == false)
        {
            _dictionaryInitialized = true;

            //Copia o conteúdo contido no xml para a pesquisa, tranforma em um dictionary para facilitar um pouco
            _modalItensProfissao = new Dictionary<int, string>();

            for (int i = 0; i < _xc.Profissoes.Count; i++)
            {
                _modalItensProfissao.Add(_xc.Profissoes[i].ProfissaoId, _xc.Profissoes[i].Nome);
            }

            //Copia o conteúdo contido no xml para a pesquisa, tranforma em um dictionary para facilitar um pouco
            _modalItensPais = new Dictionary<int, string>();

            for (int i = 0; i < _xc.Paises.Count; i++)
            {
                _modalItensPais.Add(_xc.Paises[i].PaisId, _xc.Paises[i].Nome);
            }

            //Copia o conteúdo contido no xml para a pesquisa, tranforma em um dictionary para facilitar um pouco
            _modalItensEstado = new Dictionary<int, string>();

            for (int i = 0; i < _xc.Estados.Count; i++)
            {
                _modalItensEstado.Add(_xc.Estados[i].EstadoId, _xc.Estados[i].Nome);
            }

            //Copia o conteúdo contido no xml para a pesquisa, tranforma em um dictionary para facilitar um pouco
            _modalItensCidade = new Dictionary<Pair<int, int>, string>(new Pair<int, int>.EqualityComparer());

            // _modalItensEstado is built from _xc.Estados, so both have the same count and index i
            // refers to the same state in each.
            for (int i = 0; i < _modalItensEstado.Count; i++)
            {
                //Isso aqui pesquisa no dicionário para saber quais cidades são daquele estado
                var itensEstado = _xc.Cidades.Where(x => x.EstadoId == _xc.Estados[i].EstadoId).ToArray();

                //Depois pega essas cidades e joga no dictionary de cidades, indexado por estado e cidade
                for (int j = 0; j < itensEstado.Length; j++)
                {
                    _modalItensCidade.Add(new Pair<Int32, Int32>(itensEstado[j].EstadoId, itensEstado[j].CidadeId), itensEstado[j].Nome);
                }
            }
        }

        ResetarCampos();
    }

	IEnumerator CriaUsuario()
	{
		WWWForm form = new WWWForm();
		// The serialized user is sent encrypted in the "cadastro" form field.
		form.AddField("cadastro", V_Extension.Encrypt(V_Extension.XmlSerialize(usuarioDados), null));
        
        WWW www = new WWW("https://servidor.example/webservices/WebService.asmx/CriaUsuario", form);
        yield return www; 
        
        // An empty error means the request succeeded. The reply is read as a list of strings.
        if (string.IsNullOrEmpty(www.error))
        {
            string[] resultado = V_Extension.ReadXmlString(www.text);
            
            // On "OK", item 1 is the user id and item 2 is the identifier. On anything else, item
            // 0 is shown as the error.
            if (resultado[0].Equals("OK"))
            {
                _gc.Toast("UsuarioId: " + resultado[1] + " Identificador: " + resultado[2]);

                _gc.SetaTela(TelasEnum.Login);

                yield break;
            }
            else
            {
                _gc.Toast("Erro: " + resultado[0]);
                yield break;
            }
        }
        else
        {
            _gc.Toast(www.error);
        }
	}

	public void BtCadastrar()
	{
		//Primeiro: pega os dados que faltam do login do usuario
		usuarioDados.Email = ifEmail.text;
		usuarioDados.Senha = ifSenha.text;
		usuarioDados.Nome = ifNome.text;
		usuarioDados.Sobrenome = ifSobrenome.text;
		usuarioDados.Sexo = txtSexo.text;

		// An empty string means every required field passed; passwords are compared only after
		// that.
		string erro = usuarioDados.ValidaDados();

		//Se não tiver nada dentro da string erro, que quer dizer que tudo do formulário foi preenchido
		if (string.IsNullOrEmpty(erro))
		{
			//Espera, antes de criar ele vai checar se a senha das duas campos são iguais

			if (ifSenha.text.Equals(ifConfSenha.text))
			{
				//E tanto para enviar os dados quanto para passar para a cena de cadastro
				StartCoroutine(CriaUsuario());
            }
            else
            {
                _gc.Toast("Os campos de senha não conferem");
            }

        }
		else
		{
			//Escreve quais são os erros
			_gc.Toast(erro);
		}

	}

	public void BtVoltar()
	{
		_gc.SetaTela(TelasEnum.Login);
	}

    public void BtDataNascimentoDone()
    {
        goPanelData.SetActive(false);
        goPanelFecharPesquisa.SetActive(false);

        // Unpadded day/month/year, for example 5/3/1990.
        SetarText(_dataEscolhida.Day + "/" + _dataEscolhida.Month + "/" + _dataEscolhida.Year, ref txtDataNascimento);
        usuarioDados.DataNascimento = _dataEscolhida;

        _modal = ModalCadastro.none;
    }

    /// <summary>
    /// AddMonths keeps the day in range; for example, 31 Jan plus one month gives 28 or 29 Feb.
    /// </summary>
    public void BtDataNascimento(int bt)
    {
        //Muda o tempo de acordo com o botão escolhido. 1 = Dia pra frente, -1 = Dia pra tras... 2 = Mes pra frente, -2 = Mes pra tras... 3 = Ano pra frente, -3 = Ano pra tras... 
        if (bt == 1)
        {
            _dataEscolhida = _dataEscolhida.AddDays(1);
        }
        else if (bt == -1)
        {
            _dataEscolhida = _dataEscolhida.AddDays(-1);
        }
        else if (bt == 2)
        {
            _dataEscolhida = _dataEscolhida.AddMonths(1);
        }
        else if (bt == -2)
        {
            _dataEscolhida = _dataEscolhida.AddMonths(-1);
        }
        else if (bt == 3)
        {
            _dataEscolhida = _dataEscolhida.AddYears(1);
        }
        else if (bt == -3)
        {
            _dataEscolhida = _dataEscolhida.AddYears(-1);
        }

        //E escreve nos textos todo o dia/label/ano

        ifDia.text = _dataEscolhida.Day.ToString();
        // Month runs from 1 to 12, so subtracting 1 gives the index into _meses.
        txtMes.text = _meses[_dataEscolhida.Month - 1];
        ifAno.text = _dataEscolhida.Year.ToString();
    }

    public void BtDataNascimento()
    {
        goPanelData.SetActive(true);
        goPanelFecharPesquisa.SetActive(true);
        _modal = ModalCadastro.nascimento;
        
        ifDia.text = _dataEscolhida.Day.ToString();
        txtMes.text = _meses[_dataEscolhida.Month - 1];
        ifAno.text = _dataEscolhida.Year.ToString();
    }

    /// <summary>
    /// If the typed value is rejected, the field is rewritten with the date still held, so the text
    /// never shows a date that was not applied.
    /// </summary>
    public void DataOnEndEdit (int id) //1, 3
    {
        //Pega quando o input é alterado nos formulários, no caso do DIA e do ANO
        if (id == 1) //1 = InputField Dia
        {
            int dia = _dataEscolhida.Date.Day;

            if (int.TryParse(ifDia.text, out dia))
            {
                // A range check alone is not enough: 31 passes it, but building 31 April throws,
                // which is caught below.
                if (dia <= 31 && dia > 0)
                    try
                    {
                        //Um dia que não existe no mês escolhido causa uma exception de argument out of range
                        DateTime novaData = new DateTime(_dataEscolhida.Date.Year, _dataEscolhida.Date.Month, dia);
                        _dataEscolhida = novaData;
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        Debug.Log(e.ActualValue);
                    }

            }

            ifDia.text = _dataEscolhida.Date.Day.ToString(); //E só depois de todos os possíveis erros, atualiza o valor do texto
        }

        if (id == 3) //3 = InputField Ano
        {
            int ano = _dataEscolhida.Date.Year; //esse negócio de date.year significa que eu quero somente o ano da data escolhida (um pedacinho de toda a data
            
            if(int.TryParse(ifAno.text, out ano))
            {
                //O ano inteiro foi digitado completo, então calcula a diferença para somar na data escolhida
                ano -= _dataEscolhida.Date.Year;
                
                _dataEscolhida = _dataEscolhida.Date.AddYears(ano);
            }
            
            ifAno.text = _dataEscolhida.Date.Year.ToString();
        }
    }

	public void BtSexo(bool masculino)
	{
        if (masculino)
        {
            usuarioDados.Sexo = "Masculino";
        }
        else
        {
            usuarioDados.Sexo = "Feminino";
        }
                
        SetarText(usuarioDados.Sexo, ref txtSexo);
        
        goPanelSexo.SetActive(false);
        goPanelFecharPesquisa.SetActive(false);

        _modal = ModalCadastro.none;
    }

    public void BtSexo()
    {
        goPanelSexo.SetActive(true);
        goPanelFecharPesquisa.SetActive(true);

        _modal = ModalCadastro.sexo;
    }

    public void BtProfissao()
    {
        AbrirPesquisa("Profissão", ModalCadastro.profissao, _modalItensProfissao);
    }

    public void BtPais()
    {
        AbrirPesquisa("País", ModalCadastro.pais, _modalItensPais);
    }

    public void BtUF()
    {
        AbrirPesquisa("Estado", ModalCadastro.estado, _modalItensEstado);
    }

    public void BtCidade()
    {
        // Keeps only the cities of the chosen state and re-keys them by city id. With no state
        // chosen, nothing matches and the search shows no results.
        var itensReconstruidos = from r in _modalItensCidade
                                 select new { r.Key, r.Value };

        var itensEstado = itensReconstruidos.Where(r => r.Key.Value1 == usuarioDados.EstadoId).ToArray();

		//Declara fora
        Dictionary<int, String> itensCidade = new Dictionary<int, String>();
        
        //Cria o dicionário de cidades do estado escolhido, indexado pelo id da cidade

        foreach (var item in itensEstado)
        {
            itensCidade.Add(item.Key.Value2, item.Value);
        }

        AbrirPesquisa("Cidade", ModalCadastro.cidade, itensCidade);
    }

    public void BtFecharPesquisa()
    {
        _modal = ModalCadastro.none; //Fecha o modal de pesquisa que tava aberto entrege
		// Drops the Search listener, so typing no longer rebuilds the list after the search is
		// closed.
		modalPesquisa.ifPesquisa.onValueChanged.RemoveAllListeners();
        modalPesquisa.gameObject.SetActive(false);
        goPanelSexo.SetActive(false);
        goPanelFecharPesquisa.SetActive(false);

        goPanelData.SetActive(false);
    }

    public void AbrirPesquisa(string titulo, ModalCadastro tipoModal, Dictionary<int, string> listaPesquisa)
    {
        //limpa id
        _idModal = null;

        _modal = tipoModal;

        //Usa a informação enviada para iniciar a pesquisa
        _pesquisaAtual = listaPesquisa;

        modalPesquisa.txtTitulo.text = titulo;
        modalPesquisa.ifPesquisa.text = String.Empty;
        // A fresh event, so listeners from earlier searches do not pile up.
        modalPesquisa.ifPesquisa.onValueChanged = new InputField.OnChangeEvent();
		modalPesquisa.ifPesquisa.onValueChanged.AddListener(delegate { Search(); });
        modalPesquisa.gameObject.SetActive(true);
        goPanelFecharPesquisa.SetActive(true);
           
        //Carrega a pesquisa com o texto default (textfield está em brando por enquanto)
        Search();
    }

    public void Search()
    {
        //Se o modal de pesquisa tiver fechado, simplesmente não faz NADA
        if (modalPesquisa.gameObject.activeSelf == false)
            return;

        //Ok, reseta os resultados antigos do modal, e dá pra começar
		
		//Mas antes de aumentar o quadrado de rect geral, destrói o conteúdo antigo que já tinha para evitar um número muito alto de quadrados no momento

		//Confere se o conteúdo existe:
		if (modalPesquisa.rtContentTemp)
		{
			Destroy(modalPesquisa.rtContentTemp.gameObject);
		}
		
        // The base is switched on so its clone starts active; it is switched off again at the end.
        modalPesquisa.rtContentBase.gameObject.SetActive(true);
        modalPesquisa.rtContentTemp = Instantiate(modalPesquisa.rtContentBase); //rt é recttransform
        modalPesquisa.rtContentTemp.SetParent(modalPesquisa.rtScrollHolder); //seta como filho do scroll view
        modalPesquisa.rtContentTemp.localScale = modalPesquisa.rtContentBase.localScale; //De acordo com o rect transform do base
        modalPesquisa.rtContentTemp.localPosition = modalPesquisa.rtContentBase.localPosition;

        // Re-pointed on every search because the previous content object was destroyed.
        modalPesquisa.rtScrollHolder.GetComponent<ScrollRect>().content = modalPesquisa.rtContentTemp; //Necessária para o render funcionar

        //Pega o botão base e a posição inicial antes do loop, para todos os botões serem criados a partir dele
        Button btPesquisa = modalPesquisa.rtContentTemp.GetComponentInChildren<Button>();
        Vector3 posicao = btPesquisa.transform.localPosition;
        // The step between buttons is the button height plus 15. With a height of 60, each result
        // sits 75 below the one before.
        float distancia = btPesquisa.GetComponent<RectTransform>().sizeDelta.y + 15;

        //Ok, passo 1: Essa tabela ta de acordo com o modal de quem abriu a pesquisa. Ela deve comprar o que esta escrito na zona de pesquisa com os seus valores para 
        //somente mostrar os itens que interessam para o usuário

        var result = (from r in _pesquisaAtual
                        select new { r.Key, r.Value })
                        .Where(r => r.Value.ToLower().Contains(modalPesquisa.ifPesquisa.text.ToLower())).ToArray();

		if (result.Length > 0)
		{
        	for (int i = 0; i < result.Length; i++)
        	{
				Button btNovo = Instantiate(btPesquisa);
				btNovo.transform.SetParent(modalPesquisa.rtContentTemp);
				btNovo.transform.localScale = btPesquisa.transform.localScale;
				btNovo.transform.localPosition = posicao;
            	posicao -= Vector3.up * distancia;

				// Copied per iteration so each button keeps its own index; the loop variable
				// itself is shared by all the lambdas.
				int id = i;
				// Replaced so that clicking runs only this handler.
				btNovo.onClick = new Button.ButtonClickedEvent();
				btNovo.onClick.AddListener(() =>
											{
												_idModal = result[id].Key; //Id do resultado
												modalPesquisa.gameObject.SetActive(false);
												goPanelFecharPesquisa.SetActive(false);
											}
                		);

				btNovo.GetComponentInChildren<Text>().text = result[i].Value;

				btNovo.name = "Bt_Pesquisa - "+ result[i].Value;
			}
		}
		else
		{
			_gc.Toast("Não há arquivos que combinem com a pesquisa");
			// The template button is hidden when nothing matches, so no empty result can be
			// clicked.
			btPesquisa.gameObject.SetActive(false);
		}
		
		// Total height of the list; with a step of 75 and 10 results that is 750. The content only
		// grows, so it still fills the scroll view when there are few results.
		distancia *= result.Length;
		
		if (distancia > modalPesquisa.rtContentTemp.sizeDelta.y)
		{
			modalPesquisa.rtContentTemp.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, distancia);
			modalPesquisa.rtContentTemp.anchoredPosition = Vector2.zero;
		}
        
        modalPesquisa.rtContentBase.gameObject.SetActive(false);
    }

    #region Funções auxiliares para o formulário
    /// <summary>
    /// A chosen value is black and upright; ResetarText restores the placeholder colour and
    /// italics.
    /// </summary>
    private void SetarText(String valor, ref Text txt)
    {
        txt.text = valor;
        txt.color = Color.black;
        txt.fontStyle = FontStyle.Normal;
    }
        
    private void ResetarText(String valor, ref Text txt)
    {
        txt.text = valor;
        txt.color = _colorDefault;
        txt.fontStyle = FontStyle.Italic;
    }

    private void ResetarCampos()
    {
        //Todos os campos default para a tela de cadastro

        //Crio um novo objeto sempre que um usuario novo é chamado pelo formulário
        usuarioDados = new Usuario { PaisId = 0 }; //país orig
        _modal = ModalCadastro.none; //Nenhum modal de pesquisa aberto no formulário novo

        ifEmail.text = String.Empty;
        ifSenha.text = String.Empty;
        ifConfSenha.text = String.Empty;
        ifNome.text = String.Empty;
        ifSobrenome.text = String.Empty;

        ifEmail.placeholder.color = _colorDefault;
        ifSenha.placeholder.color = _colorDefault;
        ifConfSenha.placeholder.color = _colorDefault;
        ifNome.placeholder.color = _colorDefault;
        ifSobrenome.placeholder.color = _colorDefault;

        txtEmailTemp.text = String.Empty;
        txtSenhaTemp.text = String.Empty;
        txtConfSenhaTemp.text = String.Empty;
        txtNomeTemp.text = String.Empty;
        txtSobrenomeTemp.text = String.Empty;

        ResetarText("Data de Nascimento", ref txtDataNascimento);
        ResetarText("Sexo", ref txtSexo);
        ResetarText("Profissão", ref txtProfissao);
        ResetarText("Estado", ref txtUF);
        ResetarText("Cidade", ref txtCidade);

        txtPais.text = "Brasil";
        txtPais.color = Color.black;
        txtPais.fontStyle = FontStyle.Normal;

        // The city button stays off until a state is chosen.
        btCidade.interactable = false;
        btEstado.interactable = true;
    }
    #endregion
}
