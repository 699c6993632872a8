/// <summary>
/// Names the registration picker modal that is open; none means no modal is open.
/// </summary>
public enum ModalCadastro
{
    none,
    nascimento,
    profissao,
    pais,
    estado,
    cidade,
    sexo
}
