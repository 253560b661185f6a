using System.Collections.Generic;
using System.Linq;
using KurzweilWebServices;
using KWSClasses;
using Microsoft.Win32;
using WebServiceProxy.KWSProxy;
using Xunit;

namespace WebServiceProxyTests
{
    public class SessionTests : StandInTest
    {
        [Fact]
        public void Login_ReturnsSessionUserClassesCampusDistrictAndRights()
        {
            KWSProxy proxy = new KWSProxy(m_Server.Url);

            KWSLoginResponse teacher = proxy.Login("amoss", "teach-1", KWSLoginRequestLicenseType.Web);

            Assert.True(teacher.Success);
            Assert.Null(teacher.Errors);
            Assert.False(string.IsNullOrEmpty(teacher.SessionId));
            // A successful login stores the returned session on the proxy, so later calls on the
            // same proxy use it.
            Assert.Equal(teacher.SessionId, proxy.SessionId);
            Assert.Equal(new[] { "teacher-1", "Teacher" }, new[] { teacher.User.UserID, teacher.User.Role });
            Assert.Equal(new[] { "class-reading", "class-old" }, teacher.Classes.Select(c => c.ClassID));
            Assert.Equal("campus-north", teacher.Campus.CampusID);
            Assert.Equal("Riverside District", teacher.District.Name);
            Assert.True(teacher.AssignmentsAllowed && teacher.ReportingAllowed);

            // The four-argument overload, given amoss plus the elund/learn-3 credentials, yields a
            // separate student-3 session with its own classes, campus and narrower rights.
            KWSLoginResponse student = proxy.Login("amoss", "elund", "learn-3", KWSLoginRequestLicenseType.Web);

            Assert.Equal("student-3", student.User.UserID);
            Assert.Equal(new[] { "class-writing" }, student.Classes.Select(c => c.ClassID));
            Assert.Equal("campus-south", student.Campus.CampusID);
            Assert.True(student.AssignmentsAllowed);
            Assert.False(student.ReportingAllowed);
            Assert.NotEqual(teacher.SessionId, student.SessionId);
        }

        [Theory]
        [InlineData("amoss", "wrong")]
        [InlineData("fgray", "learn-4")]
        public void Login_WithWrongPasswordUnknownOrInactiveUser_Fails(string i_Login, string i_Password)
        {
            KWSProxy proxy = new KWSProxy(m_Server.Url);

            KWSLoginResponse response = proxy.Login(i_Login, i_Password, KWSLoginRequestLicenseType.Web);

            Assert.False(response.Success);
            Assert.Null(response.SessionId);
            Assert.Single(response.Errors);
            Assert.Equal(MessageTypeEntityType.USER, response.Errors[0].EntityType);
            // With no session, a Find call returns null rather than throwing.
            Assert.Null(proxy.FindClasses(null, null, null, null, false));
        }

        [Fact]
        public void KeepAliveAndLogout_EndTheSession_AndLaterCallsFail()
        {
            KWSProxy proxy = SignedIn();
            string session = proxy.SessionId;

            Assert.True(proxy.KeepSessionAlive().Success);
            KWSLogoutResponse logout = proxy.Logout();
            Assert.True(logout.Success);
            // Logout clears the session held by the proxy, which is why the old ID is saved first.
            Assert.Null(proxy.SessionId);

            // This constructor adopts an existing session ID, so the ended session can be
            // replayed.
            KWSProxy stale = new KWSProxy(session, m_Server.Url);
            KWSKeepAliveResponse keepAlive = stale.KeepSessionAlive();
            Assert.False(keepAlive.Success);
            Assert.Equal(MessageTypeEntityType.SESSION, keepAlive.Errors[0].EntityType);
            // A keep-alive rejected for the session also clears the stale proxy's session ID.
            Assert.Null(stale.SessionId);
            Assert.Null(new KWSProxy(session, m_Server.Url).FindCampuses(null, null));
            Assert.False(proxy.KeepSessionAlive().Success);
        }

        [Fact]
        public void FindClasses_NarrowsByEachFilterSet()
        {
            KWSProxy proxy = SignedIn();

            // An empty ID list counts as no filter, so all three classes come back.
            Assert.Equal(3, proxy.FindClasses(new List<string>(), null, null, null, false).Length);
            Assert.Equal(new[] { "class-reading", "class-old" }, proxy.FindClasses(null, new List<string> { "teacher-1" }, null, null, false).Select(c => c.ClassID));
            Assert.Equal(new[] { "class-reading", "class-writing" }, proxy.FindClasses(null, null, null, "district-1", true).Select(c => c.ClassID));
            Assert.Equal(new[] { "class-writing" }, proxy.FindClasses(null, null, new List<string> { "campus-south" }, null, false).Select(c => c.ClassID));
            KWSClass old = proxy.FindClasses(new List<string> { "class-old" }, null, null, null, false).Single();
            Assert.Equal(new[] { "Reading 100 (2025)", "campus-north", "teacher-1" }, new[] { old.Name, old.CampusID, old.TeacherID });
            Assert.Empty(proxy.FindClasses(new List<string> { "class-old" }, null, null, null, true));
            // An unknown district gives an empty array, unlike the null returned without a
            // session.
            Assert.Empty(proxy.FindClasses(null, null, null, "district-9", false));
        }

        [Fact]
        public void FindCampusesAndUsers_NarrowByIdsDistrictClassAndCampus()
        {
            KWSProxy proxy = SignedIn();

            KWSCampus south = proxy.FindCampuses(new List<string> { "campus-south" }, null).Single();
            Assert.Equal(new[] { "South Campus", "district-1" }, new[] { south.Name, south.DistrictID });
            Assert.Equal(2, proxy.FindCampuses(null, "district-1").Length);
            Assert.Empty(proxy.FindCampuses(null, "district-9"));

            // The unfiltered count of six includes the inactive student-4 checked below.
            Assert.Equal(6, proxy.FindUsers(null, null, null, null, false).Length);
            Assert.Equal(new[] { "teacher-1", "student-1", "student-2" }, proxy.FindUsers(null, new List<string> { "class-reading" }, null, null, false).Select(u => u.UserID));
            Assert.Equal(new[] { "teacher-2", "student-3" }, proxy.FindUsers(null, null, new List<string> { "campus-south" }, null, false).Select(u => u.UserID));
            Assert.Equal(6, proxy.FindUsers(null, null, null, "district-1", false).Length);
            KWSUser finn = proxy.FindUsers(new List<string> { "student-4" }, null, null, null, false).Single();
            Assert.Equal(new object[] { "Finn", "Gray", "fgray", false }, new object[] { finn.FirstName, finn.LastName, finn.UserLogin, finn.Active });
        }

        [Fact]
        public void GetUrl_IsBuiltFromTheServerAddressTypeAndClass()
        {
            KWSProxy proxy = SignedIn();

            // The URL is the server address, a slash and the type name, with "?classId=" plus the
            // class appended only when a class is given.
            Assert.Equal(m_Server.Url + "/Reports?classId=class-reading", proxy.GetUrl(KWSGetUrlRequestUrlType.Reports, "class-reading"));
            Assert.Equal(m_Server.Url + "/Home", proxy.GetUrl(KWSGetUrlRequestUrlType.Home, null));
        }

        /// <summary>
        /// Writes the WSURL value under HKLM, so the test process needs rights to create that key.
        /// </summary>
        [Fact]
        public void ParameterlessProxy_TakesTheUrlFromTheRegistry_OrElseTheDefault()
        {
            const string key = @"SOFTWARE\KESI\Kurzweil 3000\WebLic";
            using (RegistryKey webLic = Registry.LocalMachine.CreateSubKey(key))
            {
                webLic.SetValue("WSURL", m_Server.Url);
            }
            try
            {
                Assert.Equal(m_Server.Url, KWSProxy.GetProxyUrl());
                Assert.True(new KWSProxy().Login("amoss", "teach-1", KWSLoginRequestLicenseType.Web).Success);
            }
            finally
            {
                // Removing the key in finally lets the last assertion see GetProxyUrl fall back to
                // the default even if a step above failed.
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
            Assert.Equal(KWSProxy.DEFAULT_WEB_SERVICE_URL, KWSProxy.GetProxyUrl());
        }
    }
}
