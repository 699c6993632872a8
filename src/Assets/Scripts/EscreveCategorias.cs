/*
 * Builds the category menu from the XML controller's category list by cloning a reference button
 * for each category into a two-column scrolling grid with cycling pastel colors. Init shows the
 * screen, but the grid is built only on the first call and reused on later visits. A click plays a
 * sound effect, loads that category's questions through the XML controller and switches the game
 * to the question screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class EscreveCategorias : MonoBehaviour
{

    public GameObject goHolder;
    public RectTransform rtHolderCategorias;
    public Button btReferencia;

    /// <summary>
    /// Set on the first Init so later calls only reshow the existing buttons and don't clone a
    /// second set.
    /// </summary>
    private bool _layoutInitialized;
    private int _buttonsCount;
    /// <summary> 
    /// Colors: 
    ///  Lime, Cambridge Blue, 
    ///  Maize Crayola, Pale Pansy, Periwinkle, Pastel Pink, 
    ///  Platinum, Pastel Red, Mandarin, Fern 
    /// </summary>
    public Color[] buttonColor = { new Color(0.627451f, 1, 0.4862745f, 1), new Color(0.6862745f, 0.90588236f, 0.8862745f, 1), 
                                   new Color(0.98039216f, 0.9137255f, 0.5882353f, 1), new Color(0.9372549f, 0.81960785f, 0.972549f, 1), new Color(0.77254903f, 0.8f, 1, 1), new Color(1, 0.8156863f, 0.8156863f, 1),
                                   new Color(0.8784314f, 0.8784314f, 0.8784314f, 1), new Color(1, 0.47843137f, 0.47843137f, 1), new Color(1, 0.62352943f, 0.38431373f, 1), new Color(0.43529412f, 0.7294118f, 0.54509807f, 1)
                                 };
    private GameController _gc;
    private XmlController _xc;
    private AudioController _ac;

    void Awake()
    {
        _gc = GameController.GetInstance();
        _xc = _gc.GetXmlController();
        _ac = _gc.GetAudioController();
        goHolder.SetActive(false);
    }

    public void Init()
    {
        enabled = true;
        goHolder.SetActive(true);

        if (!_layoutInitialized)
        {
            _layoutInitialized = true;
            _buttonsCount = _xc.Categorias.Count;

            Vector2 fullSize = btReferencia.GetComponent<RectTransform>().sizeDelta;
            float fullPosY = btReferencia.transform.localPosition.y;
            // Index into buttonColor that wraps to 0 after the last entry, so with ten colors the
            // eleventh button reuses the first color.
            int counter = -1;

            for (int i = 0; i < _buttonsCount; i++)
            {
                Button bt = Instantiate(btReferencia);
                // Per-iteration copy, so each click handler captures its own index and not the
                // shared loop variable.
                int id = i;
                counter++;
                if (counter > buttonColor.Length - 1)
                    counter = 0;
                bt.targetGraphic.GetComponent<Image>().color = buttonColor[counter];
                bt.transform.SetParent(rtHolderCategorias);
                bt.transform.localScale = new Vector3(1, 1, 1);
                bt.GetComponentInChildren<Text>().text = i < _xc.Categorias.Count ? _xc.Categorias[i].Nome : i.ToString();
                // Replacing the event drops any listeners the clone inherited from the reference
                // button.
                bt.onClick = new Button.ButtonClickedEvent();
                bt.onClick.AddListener(() => BtCategoria(id));
                bt.onClick.AddListener(() => _ac.PlayEffect(0));

                // Even indices go to the left edge and odd ones to the right, and the row moves
                // down one button height after each right button; e.g. with a holder 800 wide and
                // buttons 300 wide, x is -250 on the left and 250 on the right.
                if (i % 2 == 0)   // LEFT
                    bt.transform.localPosition = new Vector3(fullSize.x / 2 - rtHolderCategorias.sizeDelta.x / 2, fullPosY, 0);
                else              // RIGHT
                {
                    bt.transform.localPosition = new Vector3(rtHolderCategorias.sizeDelta.x / 2 - fullSize.x / 2, fullPosY, 0);
                    fullPosY -= fullSize.y;
                }
            }

            // Integer division rounds the row count up, so 5 categories give (5+1)/2 = 3 rows; the
            // holder only grows and never shrinks below its authored height.
            float scrollSizeY = fullSize.y * ((_buttonsCount + 1) / 2);

            if (scrollSizeY > rtHolderCategorias.sizeDelta.y)
                rtHolderCategorias.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, scrollSizeY);

            rtHolderCategorias.anchoredPosition = Vector2.zero;

            // The template is hidden only after cloning, so the clones stay active.
            btReferencia.gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        goHolder.SetActive(false);
        enabled = false;
    }

    public void BtCategoria(int categoria)
    {
        _xc.LoadQuestoes(categoria);
        _gc.SetaTela(TelasEnum.Perguntas);
    }

    public void BtVoltar()
    {
        _gc.SetaTela(TelasEnum.Abertura);
    }
}
