/*
 * Exercises the library's server-free jobs with xUnit facts. The class inherits
 * SuitConfigProvider, so its settings readers are called directly. The static Cryptography
 * switches between algorithms that later calls then use. The text and XML providers are driven
 * against temporary files that each test deletes afterwards. Key is the one key every encryption
 * call here shares, and PlainKey names a setting that is read both as an item and as a connection
 * string, which the DBProvider tests reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalroRio.Data.DataProvider;
using TalroRio.ILDateTime;
using TalroRio.Security.Cryptography;
using Xunit;

namespace TalroRio.Tests
{
    /// <summary>Jobs that need no server: settings, encryption, text and XML files, date.</summary>
    public class CoreJobTests : SuitConfigProvider
    {
        const string Key = "Tr8Key01";
        public const string PlainKey = "TalroRio.Data.Configuration.PlainConnectString";

        [Fact]
        public void SettingsAreReadFromItemsSectionsAndTheBuiltConnectionString()
        {
            Assert.Equal(Key, GetItem("TalroRio.Security.Configuration.TokenKey"));
            // A missing item yields an empty string rather than null or an exception.
            Assert.Equal(string.Empty, GetItem("No.Such.Key"));
            Hashtable db = GetSection("TalroRio.Data.Configuration/DataBaseConnection");
            Assert.Equal("sa", db["UserID"]);
            // An unknown connection-string key does not come back empty; it falls back to a full
            // connection string assembled from the settings.
            Assert.Equal("Server=127.0.0.1,14331;User ID=sa;Pwd=s3cret;DataBase=TalroRio;Pooling=false;", GetConnectionString("No.Such.Key"));
            // A key that names a plain connection string returns exactly the item's text,
            // unchanged.
            Assert.Equal(GetItem(PlainKey), GetConnectionString(PlainKey));
        }

        [Fact]
        public void StringsRoundTripThroughEachAlgorithmAndFailWithTheWrongKey()
        {
            // ChangeCryptoType sets the algorithm that later Encrypting and Decrypting calls use,
            // so the order of these steps matters.
            Cryptography.ChangeCryptoType(ISCTypeEnum.CryptographyType.Rijndael);
            string rijndael = Cryptography.Encrypting("plain text", Key);
            Assert.NotEqual("plain text", rijndael);
            Assert.Equal("plain text", Cryptography.Decrypting(rijndael, Key));
            // Decrypting under a different key must throw some exception rather than return
            // garbled text.
            Assert.ThrowsAny<Exception>(() => Cryptography.Decrypting(rijndael, "OtherKey"));

            Cryptography.ChangeCryptoType(ISCTypeEnum.CryptographyType.DES);
            string des = Cryptography.Encrypting("plain text", Key);
            // DES output must differ from the Rijndael output for the same text and key.
            Assert.NotEqual(rijndael, des);
            Assert.Equal("plain text", Cryptography.Decrypting(des, Key));

            string strong = Cryptography.StrengthEncrypting("plain text", Key);
            Assert.Equal("plain text", Cryptography.StrengthDecrypting(strong, Key));
            // Even after the switch to DES and the strength calls, the ciphertext made under
            // Rijndael is still expected to decrypt with Key.
            Assert.Equal("plain text", Cryptography.Decrypting(rijndael, Key));

            // Runs 2000 concurrent strength round trips, each on its own text, so any state the
            // calls shared between threads would surface as a mismatch.
            Parallel.For(0, 2000, i => Assert.Equal("text " + i, Cryptography.StrengthDecrypting(Cryptography.StrengthEncrypting("text " + i, Key), Key)));
            Assert.Equal("茶 text", Cryptography.Decrypting(Cryptography.Encrypting("茶 text", Key), Key));
            // Key has 8 characters and this one has 24, so both key lengths are checked with both
            // the plain pair and the strength pair.
            const string LongKey = "a key of twenty-four chr";
            Assert.Equal("plain text", Cryptography.Decrypting(Cryptography.Encrypting("plain text", LongKey), LongKey));
            Assert.Equal("plain text", Cryptography.StrengthDecrypting(Cryptography.StrengthEncrypting("plain text", LongKey), LongKey));
        }

        [Fact]
        public void TextFileKeepsEveryAppendAndAMissingFileReadsEmpty()
        {
            // GetTempFileName creates the file, so it is deleted first to let CreateFile make it
            // and report true.
            string file = Path.GetTempFileName();
            File.Delete(file);
            Assert.True(TextProvider.CreateFile(file));
            TextProvider.AppendFile("first line", file);
            TextProvider.AppendFile("second line 第二行", file);
            string content = TextProvider.GetContent(file);
            Assert.Contains("first line", content);
            Assert.Contains("second line 第二行", content);
            // Appends must land in call order.
            Assert.True(content.IndexOf("first line") < content.IndexOf("second line"));
            File.Delete(file);
            // Reading a missing text file returns an empty string, not an exception.
            Assert.Equal(string.Empty, TextProvider.GetContent(file));
        }

        [Fact]
        public void TextFileDefaultsToTheConfiguredPath()
        {
            // Without a path, AppendFile writes to TalroRioText.txt in the working directory,
            // which FileProvider.IsFileExit then reports as present.
            TextProvider.AppendFile("configured path");
            Assert.True(FileProvider.IsFileExit());
            Assert.Contains("configured path", File.ReadAllText("TalroRioText.txt"));
            File.Delete("TalroRioText.txt");
        }

        [Fact]
        public void XmlFileKeepsEveryRecordWithItsFields()
        {
            string file = Path.GetTempFileName();
            File.Delete(file);
            var records = new List<Hashtable> {
                new Hashtable { { "Name", "Ann" }, { "Age", "30" } },
                new Hashtable { { "Name", "Bob" }, { "Age", "41" } } };
            // AppendFile takes the root element name, the record element name, and one Hashtable
            // of field names to values per record.
            Assert.True(XMLProvider.AppendFile("People", "Person", records, file));
            List<Hashtable> read = XMLProvider.GetContent(file, "People");
            Assert.Equal(2, read.Count);
            Assert.Equal("Ann", read[0]["Name"]);
            Assert.Equal("41", read[1]["Age"]);
            File.Delete(file);
            // Unlike the text provider, a missing XML file reads as null.
            Assert.Null(XMLProvider.GetContent(file, "People"));
        }

        [Fact]
        public void FullDateTimeHasTheLongForm()
        {
            // The value must be a four-digit year, then month and day joined by dashes, a space,
            // then hours, minutes and seconds of two digits each, with nothing before or after.
            Assert.Matches(new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}$"), DateTimeFun.GetFullDateTime());
        }
    }
}
