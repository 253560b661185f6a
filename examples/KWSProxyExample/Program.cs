// The library's example: mono KWSProxyExample.exe <url> <login> <password>
// Logs in, prints the user, the classes and the campus, keeps the session alive and logs out.
using System;
using KWSClasses;

namespace KWSProxyExample
{
    public static class Program
    {
        public static int Main(string[] i_Args)
        {
            // Expects exactly three arguments in this order: url, login, password. Any other count
            // prints the usage line and exits with 2. A failed login exits with 1 and a full run
            // with 0.
            if (i_Args.Length != 3)
            {
                Console.Error.WriteLine("usage: mono KWSProxyExample.exe <url> <login> <password>");
                return 2;
            }
            // The using block disposes the proxy on every exit path, including the early return
            // after a failed login.
            using (WebServiceProxy.KWSProxy.KWSProxy proxy = new WebServiceProxy.KWSProxy.KWSProxy(i_Args[0]))
            {
                KWSLoginResponse login = proxy.Login(i_Args[1], i_Args[2], KWSLoginRequestLicenseType.Web);
                if (!login.Success)
                {
                    // Only the first entry of Errors is printed.
                    Console.WriteLine("Login failed: {0}", login.Errors[0].Description);
                    return 1;
                }
                Console.WriteLine("User: {0} {1} ({2})", login.User.FirstName, login.User.LastName, login.User.Role);
                foreach (KWSClass kwsClass in login.Classes)
                    Console.WriteLine("Class: {0} ({1})", kwsClass.Name, kwsClass.ClassID);
                // Campus may be null, so it is checked before Name is read.
                Console.WriteLine("Campus: {0}", (login.Campus != null) ? login.Campus.Name : "none");
                // KeepSessionAlive runs before Logout, while the session opened by Login is still
                // current.
                Console.WriteLine("Keep alive: {0}", proxy.KeepSessionAlive().Success);
                Console.WriteLine("Logout: {0}", proxy.Logout().Success);
            }
            return 0;
        }
    }
}
