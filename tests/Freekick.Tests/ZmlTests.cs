/*
 * Round-trips an XML string with a non-ASCII character through Zml: XmlToZml encodes it, and
 * ZmlToXml decodes it back. The encoded bytes must differ from the source, while reading either
 * file must return the original text.
 */
using System.IO;
using Xunit;

public class ZmlTests
{
    [Fact]
    public void XmlToZmlAndBackRoundTrips()
    {
        string dir = Path.Combine(Path.GetTempPath(), "zml-" + System.Guid.NewGuid());
        Directory.CreateDirectory(dir);
        string xml = "<setting><game><initial_money>100</initial_money><name>Zé</name></game></setting>";
        File.WriteAllText(Path.Combine(dir, "a.xml"), xml);

        Zml.XmlToZml(Path.Combine(dir, "a.xml"), Path.Combine(dir, "a.zml"));
        // ZmlToXml takes the output path first and the encoded input second, the reverse of
        // XmlToZml.
        Zml.ZmlToXml(Path.Combine(dir, "b.xml"), Path.Combine(dir, "a.zml"));

        Assert.NotEqual(File.ReadAllBytes(Path.Combine(dir, "a.xml")), File.ReadAllBytes(Path.Combine(dir, "a.zml")));
        Assert.Equal(xml, Zml.LoadXml(Path.Combine(dir, "b.xml")));
        Assert.Equal(xml, Zml.LoadZml(File.ReadAllBytes(Path.Combine(dir, "a.zml"))));
        Directory.Delete(dir, true);
    }
}
