/*
 * Checks how ArgumentValue parses one /Name=Value option: a short and a long name resolve to the
 * same short name, an old format name is rewritten, and unknown names, unknown formats or missing
 * folders make the option invalid.
 */
using System.IO;
using Peak.Converter;
using Xunit;

namespace Peak.Tests
{
    public class ArgumentValueTests
    {
        [Fact]
        public void AcceptsShortLongAndOldFormatNames()
        {
            ArgumentValue shortForm = new ArgumentValue("/TF=CSV");
            ArgumentValue longForm = new ArgumentValue("/TargetFormat=CSV");
            // PELNONO is accepted for TF, but Value comes back as TRC, not as the text given.
            ArgumentValue oldValue = new ArgumentValue("/TF=PELNONO");

            Assert.True(shortForm.IsValid);
            Assert.True(longForm.IsValid);
            Assert.Equal(ArgumentCmdShort.TF, longForm.ShortArgument);
            Assert.True(oldValue.IsValid);
            Assert.Equal("TRC", oldValue.Value);
        }

        [Fact]
        public void RefusesUnknownFormatUnknownNameAndMissingFolder()
        {
            Assert.False(new ArgumentValue("/TF=XYZ").IsValid);
            Assert.False(new ArgumentValue("/XX=1").IsValid);
            // TD is checked against the disk: a folder that does not exist is refused, the temp
            // folder passes.
            Assert.False(new ArgumentValue("/TD=" + Path.Combine(Path.GetTempPath(), "no-such-folder-42")).IsValid);
            Assert.True(new ArgumentValue("/TD=" + Path.GetTempPath()).IsValid);
        }
    }
}
