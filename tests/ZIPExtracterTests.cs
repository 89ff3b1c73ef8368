/*
 * Uses DotNetZip to write small EPub archives and checks how ZIPExtracter.ExtractEBook unpacks
 * them. A book is extracted into a subfolder of the destination named after the archive's file
 * name without its extension, and that name is returned. When the folder already exists, a
 * different 14-character name starting with "book" is used. An entry whose path climbs out of the
 * folder makes it throw InvalidDataException before anything is written.
 */
using System;
using System.IO;
using Ionic.Zip;
using Nortaria.Components.Miscellaneous;
using Xunit;

public class ZIPExtracterTests
{
    static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "zip" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void ExtractsIntoFolderNamedForTheBook()
    {
        string root = NewFolder();
        string book = Path.Combine(root, "books", "book.epub");
        Directory.CreateDirectory(Path.GetDirectoryName(book));
        using (var zip = new ZipFile())
        {
            zip.AddEntry("mimetype", "application/epub+zip");
            zip.AddEntry("OPS/c1.xhtml", "<html/>");
            zip.Save(book);
        }
        // The destination ends with a separator, as Program.Book passes it.
        string dest = Path.Combine(root, "dest") + Path.DirectorySeparatorChar;

        // The folder name is "book.epub" without its extension.
        Assert.Equal("book", new ZIPExtracter().ExtractEBook(book, dest));
        Assert.Equal("application/epub+zip", File.ReadAllText(Path.Combine(dest, "book", "mimetype")));
        Assert.True(File.Exists(Path.Combine(dest, "book", "OPS", "c1.xhtml")));

        string again = new ZIPExtracter().ExtractEBook(book, dest);
        // The second extraction cannot reuse "book", so its name is "book" plus ten more
        // characters.
        Assert.Equal(14, again.Length);
        Assert.StartsWith("book", again);
        Assert.True(File.Exists(Path.Combine(dest, again, "mimetype")));
    }

    [Fact]
    public void EntryOutsideTheFolderThrowsAndWritesNothing()
    {
        string root = NewFolder();
        string book = Path.Combine(root, "evil.epub");
        using (var zip = new ZipFile())
        {
            zip.AddEntry("mimetype", "application/epub+zip");
            // The entry name climbs one folder up with "..".
            zip.AddEntry("../escaped.txt", "x");
            zip.Save(book);
        }
        string dest = Path.Combine(root, "dest") + Path.DirectorySeparatorChar;

        Assert.Throws<InvalidDataException>(() => new ZIPExtracter().ExtractEBook(book, dest));
        // Not even the destination folder is created, so the check happens before any extraction.
        Assert.False(Directory.Exists(dest));
        Assert.False(File.Exists(Path.Combine(root, "escaped.txt")));
    }
}
