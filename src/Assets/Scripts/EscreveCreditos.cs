/*
 * Shows and hides the credits panel and sends the game back to the opening screen when its back
 * button is pressed.
 */
using UnityEngine;

public class EscreveCreditos : MonoBehaviour
{
    public GameObject goHolder;

    private GameController _gc;

    void Awake()
    {
        _gc = GameController.GetInstance();
    }

    public void Open()
    {
        goHolder.SetActive(true);
        enabled = true;
    }

    public void Close()
    {
        goHolder.SetActive(false);
        enabled = false;
    }

    public void BtVoltar()
    {
        _gc.SetaTela(TelasEnum.Abertura);
    }
}
