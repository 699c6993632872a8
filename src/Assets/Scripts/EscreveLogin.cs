/*
 * Runs the login screen: it checks the email and password fields, starts the game controller's
 * login coroutine, then polls the controller each frame until the login and session checks settle.
 * While the on-screen keyboard is visible it lifts the scroll content so the fields stay in view,
 * and it restores the saved position when the keyboard closes. A validated session switches the
 * game to the opening screen.
 */
using UnityEngine;
using UnityEngine.UI;
using V_Lib;

public class EscreveLogin : MonoBehaviour
{

    public RectTransform rtHolder;
    public RectTransform rtScrollContent;
    public InputField ifLogin;
    public InputField ifSenha;
    public Text txtLoginTemp;
    public Text txtSenhaTemp;
    
    /// <summary>
    /// True from a submitted login until it fails or the session is rejected; Update polls the
    /// controller only while it is set.
    /// </summary>
    private bool _realizandoLogin;
    /// <summary>
    /// Holds the last seen keyboard state so the lift and the restore each run once per show or
    /// hide.
    /// </summary>
    private bool _tecladoFechado;
    private float _rtHolderDfPos;
    private GameController _gc;

    void Awake()
    {
        _gc = GameController.GetInstance();
        _tecladoFechado = true;
    }

    void LateUpdate()
    {
    }

    public void OnEndEdit()
    {
    }

    public void Finish()
    {
        enabled = false;
        rtHolder.gameObject.SetActive(false);
    }

    public void Init()
    {
        enabled = true;
        rtHolder.gameObject.SetActive(true);
    }

    public void BtLogin()
    {
        // The login must contain a non-space character and the password at least six non-space
        // characters before the email format is checked.
        if (!string.IsNullOrEmpty(ifLogin.text) && ifLogin.text.Replace(" ", string.Empty).Length > 0 &&
            !string.IsNullOrEmpty(ifSenha.text) && ifSenha.text.Replace(" ", string.Empty).Length > 5)
            if (ifLogin.text.IsValidEmail())
            {
                _realizandoLogin = true;
                _gc.Toast("Realizando login...");
                StartCoroutine(_gc.VerificaLogin(ifLogin.text, ifSenha.text));
            }
            else
                _gc.Toast("Entre com um email válido");
        else
            _gc.Toast("Preencha os campos obrigatorios");
    }

    public void BtCadastro()
    {
        _gc.SetaTela(TelasEnum.Cadastro);
    }

    void Update()
    {
        if (TouchScreenKeyboard.visible)
        {
            if (_tecladoFechado)
            {
                _tecladoFechado = false;
                _rtHolderDfPos = rtScrollContent.anchoredPosition.y;
                // Moves the content up by a quarter of the screen height in world space; the
                // restore below writes back the saved anchored y and does not subtract this
                // offset.
                rtScrollContent.transform.position += Vector3.up * Screen.height / 4f;
            }
        }
        else
            if (!_tecladoFechado)
            {
                _tecladoFechado = true;
                Vector2 pos = rtScrollContent.anchoredPosition;
                pos.y = _rtHolderDfPos;
                rtScrollContent.anchoredPosition = pos;
            }

        if (_realizandoLogin)
        {
            // Waits for the login request to finish, then fetches the session once if none is
            // known yet; a false session or a failed validation ends polling so the user can try
            // again.
            if (!_gc.FazendoLogin)
            {
                if (_gc.UsuarioValidado)
                {
                    if (_gc.SessaoValidada.HasValue)
                    {
                        if (_gc.SessaoValidada.Value)
                        {
                            _gc.SetaTela(TelasEnum.Abertura);
                        }
                        else
                        {
                            _realizandoLogin = false;
                        }
                    }
                    else
                        if (!_gc.PegandoSessao)
                        {
                            StartCoroutine(_gc.PegaSessao());
                        }
                }
                else
                {
                    _realizandoLogin = false;
                }
            }

            return;
        }
    }

    public void LimparCampos()
    {
        ifLogin.text = string.Empty;
        ifSenha.text = string.Empty;
    }
}
