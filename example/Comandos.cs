/*
 * Turns a typed line into one player action on the loaded scene: the first word picks the action
 * and the rest is its argument. Buttons and fields are found by object name, and buttons also by
 * label, among the active objects in Engine.Objects. Anything under an inactive parent can be
 * neither clicked nor typed into.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>As ações do jogador digitadas no console: click, type, wait e show.</summary>
public static class Comandos
{
    /// <summary>Executa uma linha; devolve quantos segundos esperar antes da próxima.</summary>
    public static float Executa(string linha)
    {
        // Any failure, for example a "wait" with text that is not a number, is logged and returns
        // 0, so the host loop goes straight on.
        try
        {
            return Acao(linha);
        }
        catch (Exception e)
        {
            Debug.Log(e);
            return 0;
        }
    }

    private static float Acao(string linha)
    {
        // Splitting into at most two parts keeps spaces in the argument. "type ifLogin a b" gives
        // "type" and "ifLogin a b", and the second split then yields the field "ifLogin" and the
        // text "a b".
        string[] partes = linha.Trim().Split(' ', 2);
        string resto = partes.Length > 1 ? partes[1] : string.Empty;
        switch (partes[0])
        {
            case "click":
                Clica(resto);
                break;
            case "type":
                string[] campo = resto.Split(' ', 2);
                Digita(campo[0], campo.Length > 1 ? campo[1] : string.Empty);
                break;
            case "wait":
                // The invariant culture makes "0.5" parse as half a second whatever the machine's
                // locale.
                return float.Parse(resto, CultureInfo.InvariantCulture);
            case "show":
                Console.Write(Mostra());
                break;
            case "":
                break;
            default:
                Console.WriteLine("Ações: click NOME, type CAMPO TEXTO, wait SEGUNDOS, show");
                break;
        }
        return 0;
    }

    /// <summary>Clica no botão ativo e habilitado cujo nome ou rótulo é NOME; o de cima, se houver mais de um.</summary>
    public static bool Clica(string nome)
    {
        // Disabled buttons are skipped. Among the matches, LastOrDefault picks the one latest in
        // Engine.Objects order.
        Button botao = Ativos<Button>().LastOrDefault(b => b.interactable && (b.name == nome || Rotulo(b) == nome));
        if (botao == null)
        {
            Console.WriteLine("Botão não encontrado: " + nome);
            return false;
        }
        botao.onClick.Invoke();
        return true;
    }

    /// <summary>Digita o texto no campo ativo NOME e encerra a edição.</summary>
    public static bool Digita(string nome, string texto)
    {
        InputField campo = Ativos<InputField>().FirstOrDefault(c => c.name == nome);
        if (campo == null)
        {
            Console.WriteLine("Campo não encontrado: " + nome);
            return false;
        }
        campo.text = texto;
        // Setting text alone does not run the end-edit listeners that Cena registered, so they are
        // invoked by hand with the same text.
        campo.onEndEdit.Invoke(texto);
        return true;
    }

    /// <summary>Os textos, campos e botões ativos da tela.</summary>
    public static string Mostra()
    {
        StringBuilder tela = new StringBuilder();
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            Text texto = go.GetComponent<Text>();
            Transform pai = go.transform.parent;
            if (go.GetComponent<InputField>() is InputField campo)
                tela.AppendLine("[" + go.name + "] " + (campo.text.Length > 0 ? campo.text : "(" + ((Text)campo.placeholder).text + ")"));
            else if (go.GetComponent<Button>() is Button botao)
                tela.AppendLine("(" + go.name + ") " + Rotulo(botao) + (botao.interactable ? string.Empty : " [desabilitado]"));
            else if (texto != null && !string.IsNullOrEmpty(texto.text) && pai.GetComponent<Button>() == null && pai.GetComponent<InputField>() == null)
                tela.AppendLine(texto.text);
        }
        return tela.ToString();
    }

    private static System.Collections.Generic.IEnumerable<T> Ativos<T>() where T : Behaviour
    {
        // Only the first component of type T on each object counts.
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);
    }

    private static string Rotulo(Button botao)
    {
        Text rotulo = botao.GetComponentInChildren<Text>();
        return rotulo == null ? null : rotulo.text;
    }
}
