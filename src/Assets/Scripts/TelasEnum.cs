/// <summary>
/// Names the game's screens, which the game controller switches between through SetaTela.
/// </summary>
public enum TelasEnum
{
    Abertura,
    Categorias,
    Perguntas,
    Resultados,
    Creditos,
    Login,
    Cadastro
}
