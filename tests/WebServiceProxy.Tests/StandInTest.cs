/*
 * Base class that starts a K3000Server before each test and disposes it afterwards, and offers a
 * helper for a signed-in proxy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using K3000Stub;
using WebServiceProxy.KWSProxy;
using Xunit;

namespace WebServiceProxyTests
{
    // Each test gets its own stand-in K3000 server on a free loopback port, seeded from sample-data.xml.
    public abstract class StandInTest : IDisposable
    {
        protected readonly K3000Server m_Server;

        protected StandInTest()
        {
            // Binding port 0 makes the OS pick a free loopback port; the listener is stopped so
            // the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_Server = new K3000Server("http://127.0.0.1:" + port + "/ws/k3000", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
            m_Server.Start();
        }

        protected KWSProxy SignedIn(string i_Login = "amoss", string i_Password = "teach-1")
        {
            KWSProxy proxy = new KWSProxy(m_Server.Url);
            // Asserting here makes a failed sign-in stop the test at its setup step.
            Assert.True(proxy.Login(i_Login, i_Password, KWSLoginRequestLicenseType.Web).Success);
            return proxy;
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, so every server is shut down and its port
            // released.
            m_Server.Dispose();
        }
    }
}
