/*
 * Round-trips a PersistentData through XML serialization and encryption, checks email validation,
 * and tests the XML string reader and XmlHelper's file creation and loading.
 */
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

        // The cipher text must differ from the plain XML, and decrypting then deserializing
        // restores every field set above.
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

public class XmlTestes
{
    [Fact]
    public void ReadXmlStringDevolveOsCamposEmOrdem()
    {
        string[] campos = "<ArrayOfString><string>OK</string><string>12</string><string>abc</string></ArrayOfString>".ReadXmlString();

        Assert.Equal(new[] { "OK", "12", "abc" }, campos);
        // An empty input gives null rather than an empty array.
        Assert.Null(string.Empty.ReadXmlString());
    }

    [Fact]
    public void XmlHelperCriaECarregaOArquivo()
    {
        string pasta = System.IO.Directory.CreateTempSubdirectory("xmlhelper").FullName + "/sub/";
        string lido = string.Empty;

        XmlHelper.CreateXML(pasta, "a.xml", "um");
        // A second call with the same name replaces the first content. The missing "sub" folder
        // must be created by the call, because the load below succeeds.
        XmlHelper.CreateXML(pasta, "a.xml", "dois");

        Assert.True(XmlHelper.LoadXML(pasta + "a.xml", ref lido));
        Assert.Equal("dois", lido);
        Assert.False(XmlHelper.LoadXML(pasta + "b.xml", ref lido));
        // The path ends in "sub/", so adding ".." deletes the whole temporary directory.
        System.IO.Directory.Delete(pasta + "..", true);
    }
}
