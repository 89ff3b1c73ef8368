/*
 * Checks that EPubValidator accepts an unpacked book written by MakeBook, under either of two
 * package folder names, and rejects variants that each change one piece: the mimetype file missing
 * or holding another type, an extra attribute on the rootfile, or no publisher. MakeBook writes a
 * fresh folder with a mimetype file, META-INF/container.xml pointing at the package file, a
 * content.opf with metadata, a one-item manifest and spine, and that item's XHTML page.
 */
using System;
using System.IO;
using Nortaria.Components.Reader;
using Xunit;

public class EPubValidatorTests
{
    /// <summary>Writes an unpacked book and returns its folder.</summary>
    internal static string MakeBook(string opsFolder = "OEBPS", string mimetype = "application/epub+zip",
        string rootfileExtra = "", string publisher = "<dc:publisher>Nortaria</dc:publisher>")
    {
        // A GUID in the folder name keeps books from separate calls and tests apart.
        string root = Path.Combine(Path.GetTempPath(), "epub" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "META-INF"));
        Directory.CreateDirectory(Path.Combine(root, opsFolder));
        // A null mimetype leaves the file out entirely, which is different from writing it with
        // empty text.
        if (mimetype != null)
            File.WriteAllText(Path.Combine(root, "mimetype"), mimetype);
        // rootfileExtra is spliced inside the rootfile element just before "/>", so " id=\"r1\""
        // becomes one more attribute on it.
        File.WriteAllText(Path.Combine(root, "META-INF", "container.xml"),
            "<?xml version=\"1.0\"?><container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\">" +
            "<rootfiles><rootfile full-path=\"" + opsFolder + "/content.opf\" media-type=\"application/oebps-package+xml\"" +
            rootfileExtra + "/></rootfiles></container>");
        // The publisher text goes straight into metadata; passing "" leaves only the identifier
        // and title there.
        File.WriteAllText(Path.Combine(root, opsFolder, "content.opf"),
            "<?xml version=\"1.0\"?><package xmlns=\"http://www.idpf.org/2007/opf\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" +
            "<metadata><dc:identifier>id1</dc:identifier><dc:title>A book</dc:title>" + publisher + "</metadata>" +
            "<manifest><item id=\"c1\" href=\"c1.xhtml\" media-type=\"application/xhtml+xml\"/></manifest>" +
            "<spine><itemref idref=\"c1\"/></spine></package>");
        File.WriteAllText(Path.Combine(root, opsFolder, "c1.xhtml"), "<html xmlns=\"http://www.w3.org/1999/xhtml\"><body>Hello</body></html>");
        return root;
    }

    [Theory]
    [InlineData("OEBPS")]
    [InlineData("OPS")]
    public void ValidBookPasses(string opsFolder)
    {
        Assert.True(new EPubValidator().ValidateEPub(MakeBook(opsFolder)));
    }

    [Fact]
    public void EachStageRejectsItsFault()
    {
        Assert.False(new EPubValidator().ValidateEPub(MakeBook(mimetype: null)));
        Assert.False(new EPubValidator().ValidateEPub(MakeBook(mimetype: "application/zip")));
        // Only the id attribute differs from the valid book, so this book is rejected for that
        // attribute alone.
        Assert.False(new EPubValidator().ValidateEPub(MakeBook(rootfileExtra: " id=\"r1\"")));
        Assert.False(new EPubValidator().ValidateEPub(MakeBook(publisher: "")));
    }
}
