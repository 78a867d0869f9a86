/*
 * These tests check AttachmentHandler.ToFileType, which takes the type from the text after the
 * last dot and ignores case. They also check IniObject, which reads a [key] line with the line
 * after it as the value and saves in place. Ini writes a temporary file with a comment, a blank
 * line, padded spaces and a repeated [A]; each test deletes that file at its end.
 */
using System.IO;
using FILEminimizer;
using Xunit;

namespace ObroVik.Tests.FILEminimizer
{
    public class FileTypeAndIniTests
    {
        [Theory]
        [InlineData("report.PDF", FileType.PDF)]
        [InlineData("a.b.docm", FileType.Word)]
        [InlineData("book.xlsm", FileType.Excel)]
        [InlineData("deck.ppsx", FileType.PowerPoint)]
        [InlineData("scan.tiff", FileType.Image)]
        [InlineData("ZIP", FileType.Zip)]
        [InlineData("notes.txt", FileType.Unsupported)]
        public void ToFileTypeReadsTheTextAfterTheLastDot(string name, FileType type)
        {
            Assert.Equal(type, AttachmentHandler.ToFileType(name));
        }

        static string Ini()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "; comment\r\n[A]\r\n  one \r\n\r\n[B]\r\n2\r\n[A]\r\nthree\r\n");
            return file;
        }

        [Fact]
        public void IniObjectReadsKeyLinesWithTheirNextLine()
        {
            string file = Ini();
            var ini = new IniObject(file);
            // The value is trimmed, and of the two [A] sections the first one is read.
            Assert.Equal("one", ini["A"]);
            Assert.Equal("2", ini["B"]);
            // A missing key reads as empty rather than throwing.
            Assert.Equal("", ini["C"]);
            File.Delete(file);
        }

        [Fact]
        public void IniObjectSavesTheValuesOfExistingKeysOnly()
        {
            string file = Ini();
            var ini = new IniObject(file);
            ini["A"] = "new";
            ini["C"] = "added";
            ini.Save();
            // Saving drops the comment and the blank line, writes the new value under both [A]
            // headers and adds no [C].
            Assert.Equal(new[] { "[A]", "new", "[B]", "2", "[A]", "new" }, File.ReadAllLines(file));
            File.Delete(file);
        }
    }
}
