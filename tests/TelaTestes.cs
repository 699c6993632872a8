/*
 * Checks screen behaviour through the Jogo harness: the credits screen swapping with the main
 * menu, toasts reaching the log, and mouse hit-testing against a rectangle.
 */
using UnityEngine;
using Xunit;

public class TelaTestes
{
    [Fact]
    public void CreditosAbremEVoltamAoMenu()
    {
        using Jogo jogo = new Jogo();
        jogo.NovoJogador();

        jogo.Clica("BtCreditos");
        Assert.True(jogo.Ativo("Creditos"));
        Assert.False(jogo.Ativo("MainMenu"));
        jogo.Clica("Voltar");

        Assert.True(jogo.Ativo("MainMenu"));
        Assert.False(jogo.Ativo("Creditos"));
    }

    [Fact]
    public void ToastMostraERegistraAMensagem()
    {
        using Jogo jogo = new Jogo();
        jogo.Inicia();

        jogo.Gc.Toast("Primeira");
        jogo.Roda(0.5f);
        jogo.Gc.Toast("Segunda");
        jogo.Roda(4);

        Assert.Contains("Primeira", jogo.Log);
        Assert.Contains("Segunda", jogo.Log);
        Assert.DoesNotContain("Exception", jogo.Log);
    }

    [Fact]
    public void TestaMouseAcertaORetanguloEButtonRotineTrocaOEstado()
    {
        using Jogo jogo = new Jogo();
        jogo.Inicia();
        Rect rect = new Rect(50, 50, 100, 100);

        // The y is given as Screen.height minus a value, which puts the pointer at rect-space
        // (100, 100), inside 50 to 150 on both axes. The second rect spans x 150 to 250, so it
        // misses x = 100.
        Input.mousePosition = new Vector3(100, Screen.height - 100, 0);
        jogo.Roda(0.05f);
        bool estado = false;
        jogo.Gc.ButtonRotine(rect, ref estado);
        Assert.True(estado);
        Assert.False(jogo.Gc.TestaMouse(new Rect(150, 50, 100, 100)));

        // Rect-space y becomes 200, outside the rect, so the state returns to false.
        Input.mousePosition = new Vector3(100, Screen.height - 200, 0);
        jogo.Roda(0.05f);
        jogo.Gc.ButtonRotine(rect, ref estado);
        Assert.False(estado);
    }
}
