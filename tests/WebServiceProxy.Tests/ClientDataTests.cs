/*
 * Tests the per-site and per-user storage calls of KWSProxy: universal library settings,
 * preferences, word lists, OCR corrections, pronunciations and toolbar sets. Files are uploaded
 * from a temporary folder and read back by having the proxy write to a fresh path, whose text is
 * then compared. Stored files carry a version number that is 0 while none exists and rises by one
 * with each create or update. The last test shows that saves and deletes made with a session that
 * has logged out report false.
 */
using System;
using System.IO;
using System.Linq;
using KWSClasses;
using WebServiceProxy.KWSProxy;
using Xunit;

namespace WebServiceProxyTests
{
    public class ClientDataTests : StandInTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and no file
        /// carries over between tests.
        /// </summary>
        private readonly string m_Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly KWSProxy m_Proxy;

        public ClientDataTests()
        {
            // Every test starts signed in; SignedIn and m_Server come from StandInTest.
            m_Proxy = SignedIn();
        }

        /// <summary>
        /// Writes an input file into the test folder; the name matters, because some calls derive
        /// the stored name from it.
        /// </summary>
        private string WriteFile(string i_Name, string i_Content)
        {
            string path = Path.Combine(m_Folder, i_Name);
            File.WriteAllText(path, i_Content);
            return path;
        }

        /// <summary>
        /// Hands the read call a new path in the folder, asserts that the call reported success and
        /// returns what it wrote there.
        /// </summary>
        private string Read(Func<string, bool> i_ReadInto)
        {
            string path = Path.Combine(m_Folder, Guid.NewGuid().ToString());
            Assert.True(i_ReadInto(path));
            return File.ReadAllText(path);
        }

        [Fact]
        public void UniversalLibrary_OfASite_IsSetReadAndRemoved()
        {
            // A site never set reads -1, which differs from NOT_SET, the value a site has after
            // its setting is removed.
            Assert.Equal(-1, m_Proxy.ReadUniversalLib("site-1"));
            Assert.True(m_Proxy.SetUniversalLib("site-1", KWSUniversalLibraryType.LAN));
            Assert.Equal((short)KWSUniversalLibraryType.LAN, m_Proxy.ReadUniversalLib("site-1"));
            // Unset strings read as "" rather than null: here a LAN site with no location and a
            // NET site with no bucket.
            Assert.Equal("", m_Proxy.ReadLocation("site-1"));
            Assert.True(m_Proxy.SetUniversalLib("site-3", KWSUniversalLibraryType.NET));
            Assert.Equal("", m_Proxy.ReadBucketName("site-3"));

            // Setting net properties switches site-1 from LAN to NET.
            Assert.True(m_Proxy.SetNetProperties("site-1", "bucket", "access", "secret"));
            Assert.Equal((short)KWSUniversalLibraryType.NET, m_Proxy.ReadUniversalLib("site-1"));
            Assert.Equal(new[] { "bucket", "access", "secret" }, new[] { m_Proxy.ReadBucketName("site-1"), m_Proxy.ReadAccessKey("site-1"), m_Proxy.ReadSecretKey("site-1") });
            Assert.Equal(-1, m_Proxy.ReadUniversalLib("site-2"));
            Assert.True(m_Proxy.RemoveNetProperties("site-1"));
            // After removal the type falls back to NOT_SET, not -1, and the bucket reads "".
            Assert.Equal((short)KWSUniversalLibraryType.NOT_SET, m_Proxy.ReadUniversalLib("site-1"));
            Assert.Equal("", m_Proxy.ReadBucketName("site-1"));

            Assert.True(m_Proxy.SetLocation("site-1", @"\\server\library"));
            Assert.Equal(@"\\server\library", m_Proxy.ReadLocation("site-1"));
            Assert.Equal("", m_Proxy.ReadLocation("site-2"));
            // Removing the location likewise leaves NOT_SET.
            Assert.True(m_Proxy.RemoveLocation("site-1"));
            Assert.Equal((short)KWSUniversalLibraryType.NOT_SET, m_Proxy.ReadUniversalLib("site-1"));
            Assert.Equal("", m_Proxy.ReadLocation("site-1"));
        }

        [Fact]
        public void Preferences_CountUpWithEachUpdate_AndReadBackTheLast()
        {
            string file = WriteFile("prefs.xml", "<prefs v='1'/>");
            // With no preferences stored yet, the version is 0.
            Assert.Equal(0, m_Proxy.ReadPreferencesVersionNumber("teacher-1"));

            Assert.True(m_Proxy.UpdatePreferences("teacher-1", file));
            File.WriteAllText(file, "<prefs v='2'/>");
            // Two updates give version 2, and the read returns the second contents.
            Assert.True(m_Proxy.UpdatePreferences("teacher-1", file));

            Assert.Equal(2, m_Proxy.ReadPreferencesVersionNumber("teacher-1"));
            Assert.Equal("<prefs v='2'/>", Read(path => m_Proxy.ReadPreferences("teacher-1", path)));
            Assert.Equal(0, m_Proxy.ReadPreferencesVersionNumber("student-1"));
            // Reading for a user with nothing stored reports false.
            Assert.False(m_Proxy.ReadPreferences("student-1", Path.Combine(m_Folder, "none.xml")));
        }

        [Fact]
        public void WordLists_AreCreatedOnceUpdatedReadRenamedAndDeleted()
        {
            string science = WriteFile("Science.txt", "atom cell");
            // The list is named after the file without its extension, so Science.txt becomes
            // Science; a second create with the same name fails.
            Assert.True(m_Proxy.CreateWordList("teacher-1", science));
            Assert.False(m_Proxy.CreateWordList("teacher-1", science));
            Assert.Equal(1, m_Proxy.ReadWordListVersionNumber("teacher-1", "Science"));

            File.WriteAllText(science, "atom cell gene");
            // UpdateWordList also finds the list by file name, and raises its version from 1 to 2.
            Assert.True(m_Proxy.UpdateWordList("teacher-1", science));
            Assert.True(m_Proxy.CreateWordList("teacher-1", WriteFile("Math.txt", "sum")));

            Assert.Equal(2, m_Proxy.ReadWordListVersionNumber("teacher-1", "Science"));
            Assert.Equal(new[] { "Math", "Science" }, m_Proxy.ReadWordLists("teacher-1").OrderBy(n => n));
            Assert.Equal("atom cell gene", Read(path => m_Proxy.ReadWordList("teacher-1", "Science", path)));

            // Renaming keeps the contents under the new name.
            Assert.True(m_Proxy.RenameWordList("teacher-1", "Math", "Algebra"));
            Assert.Equal("sum", Read(path => m_Proxy.ReadWordList("teacher-1", "Algebra", path)));
            Assert.True(m_Proxy.DeleteWordList("teacher-1", "Science"));
            Assert.Equal(new[] { "Algebra" }, m_Proxy.ReadWordLists("teacher-1"));
            // A deleted list reads version 0, as if never created, and a user with no lists gets
            // an empty array rather than null.
            Assert.Equal(0, m_Proxy.ReadWordListVersionNumber("teacher-1", "Science"));
            Assert.Empty(m_Proxy.ReadWordLists("student-1"));
        }

        [Fact]
        public void OCRCorrections_AreUpdatedAndReadBack()
        {
            Assert.True(m_Proxy.UpdateOCRCorrections("teacher-1", WriteFile("ocr.bin", "teh=the")));

            // One update gives version 1; a user with nothing stored reads 0, and reading for that
            // user reports false.
            Assert.Equal(1, m_Proxy.ReadOCRCorrectionsVersionNumber("teacher-1"));
            Assert.Equal("teh=the", Read(path => m_Proxy.ReadOCRCorrections("teacher-1", path)));
            Assert.Equal(0, m_Proxy.ReadOCRCorrectionsVersionNumber("student-1"));
            Assert.False(m_Proxy.ReadOCRCorrections("student-1", Path.Combine(m_Folder, "none.bin")));
        }

        [Fact]
        public void Pronunciations_AreStoredUnderTheirVoiceEngine()
        {
            // The voice engine name is the file name without its extension.
            string file = WriteFile("Eloquence.dic", "GIF=jif");
            Assert.True(m_Proxy.UpdatePronunciations("teacher-1", file));
            // Repeating the update with the same file raises the version to 2 rather than failing.
            Assert.True(m_Proxy.UpdatePronunciations("teacher-1", file));

            Assert.Equal(new[] { "Eloquence" }, m_Proxy.ReadVoiceEngines("teacher-1"));
            Assert.Equal(2, m_Proxy.ReadVoiceEngineVersionNumber("teacher-1", "Eloquence"));
            Assert.Equal("GIF=jif", Read(path => m_Proxy.ReadPronunciations("teacher-1", "Eloquence", path)));
            Assert.Empty(m_Proxy.ReadVoiceEngines("student-1"));
        }

        [Fact]
        public void ToolbarSets_OfASite_AreCreatedOncePerNameReadAndDeleted()
        {
            string file = WriteFile("basic.tbs", "read;highlight");
            // Toolbar sets are named by the argument, not the file, so one file is stored as both
            // Basic and Full; repeating a name on the same site fails.
            Assert.True(m_Proxy.CreateToolbarSet("site-1", "Basic", file));
            Assert.False(m_Proxy.CreateToolbarSet("site-1", "Basic", file));
            Assert.True(m_Proxy.CreateToolbarSet("site-1", "Full", file));

            Assert.Equal(new[] { "Basic", "Full" }, m_Proxy.ReadToolbarSets("site-1").OrderBy(n => n));
            Assert.Equal("read;highlight", Read(path => m_Proxy.ReadToolbarSet("site-1", "Basic", path)));
            // A site with no sets gives an empty list.
            Assert.Empty(m_Proxy.ReadToolbarSets("site-2"));
            Assert.True(m_Proxy.DeleteToolbarSet("site-1", "Basic"));
            Assert.Equal(new[] { "Full" }, m_Proxy.ReadToolbarSets("site-1"));
        }

        [Fact]
        public void Saves_ThatTheServerRejects_ReportFailure()
        {
            string file = WriteFile("Science.txt", "atom");
            // A second proxy reuses the session ID, and the logout then ends that session. Every
            // save and delete through this proxy must therefore return false rather than throw.
            KWSProxy expired = new KWSProxy(m_Proxy.SessionId, m_Server.Url);
            Assert.True(m_Proxy.Logout().Success);

            Assert.False(expired.UpdatePreferences("teacher-1", file));
            Assert.False(expired.CreateWordList("teacher-1", file));
            Assert.False(expired.UpdateWordList("teacher-1", file));
            Assert.False(expired.DeleteWordList("teacher-1", "Science"));
            Assert.False(expired.UpdateOCRCorrections("teacher-1", file));
            Assert.False(expired.UpdatePronunciations("teacher-1", file));
            Assert.False(expired.CreateToolbarSet("site-1", "Basic", file));
            Assert.False(expired.DeleteToolbarSet("site-1", "Basic"));
        }
    }
}
