/*
 * Holds the UI references of a search modal; the two hidden fields are set from code, not in the
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalPesquisa : MonoBehaviour
{
    public Text txtTitulo;
    public InputField ifPesquisa;
    public RectTransform rtScrollHolder;
    public RectTransform rtContentBase;
    [HideInInspector]
    public RectTransform rtContentTemp;
    [HideInInspector]
    public float tamanhoDefault;
}
