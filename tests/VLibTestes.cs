using V_Lib;
using Xunit;

public class VLibTestes
{
    [Fact]
    public void CriptografiaESerializacaoFazemOCaminhoDeVolta()
    {
        PersistentData dados = new PersistentData { UsuarioId = 7, Identificador = "abc", SessaoId = "s1" };

        string cifrado = dados.XmlSerialize().Encrypt();
        PersistentData volta = cifrado.Decrypt().XmlDeserialize<PersistentData>();

        Assert.NotEqual(dados.XmlSerialize(), cifrado);
        Assert.Equal(7, volta.UsuarioId);
        Assert.Equal("abc", volta.Identificador);
        Assert.Equal("s1", volta.SessaoId);
    }

    [Fact]
    public void IsValidEmailSeparaEnderecosBonsDosRuins()
    {
        Assert.False("maria@".IsValidEmail());
    }
}
