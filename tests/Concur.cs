using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PX.Data;

namespace bridaZo.Tests
{
    /// <summary>The Concur replacement on a free port, with a data folder of the test's own.</summary>
    public sealed class Concur : IDisposable
    {
        public const string ClientID = "client-1", Secret = "secret-1", Company = "company-1", RequestToken = "request-1";
        public readonly string Dir, Url;
        readonly ConcurServer.Server server;

        public Concur()
        {
            // Each test gets its own temp folder, so parallel tests never share extracts or
            // credentials.
            Dir = Path.Combine(Path.GetTempPath(), "concur-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            // The server reads these credentials. They match the constants StoreSetup puts into
            // the setup row.
            File.WriteAllText(Path.Combine(Dir, "credentials"),
                $"client_id={ClientID}\nclient_secret={Secret}\ncompany_uuid={Company}\nrequest_token={RequestToken}\n");
            // Port 0 lets the system pick a free port. The probe is stopped so the server can bind
            // it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new ConcurServer.Server(port, Dir);
            Url = "http://127.0.0.1:" + port;
        }

        /// <summary>Adds a completed job file (text or zip bytes) to an extract.</summary>
        public void Job(string extractID, string jobID, byte[] content)
        {
            var jobs = Path.Combine(Dir, "extracts", extractID, "jobs");
            Directory.CreateDirectory(jobs);
            File.WriteAllText(Path.Combine(Dir, "extracts", extractID, "name.txt"), extractID + " extract");
            File.WriteAllBytes(Path.Combine(jobs, jobID), content);
        }

        public void Extract(string extractID, string name)
        {
            Directory.CreateDirectory(Path.Combine(Dir, "extracts", extractID));
            File.WriteAllText(Path.Combine(Dir, "extracts", extractID, "name.txt"), name);
        }

        /// <summary>Stores the setup row with this server's settings and a refresh token got from it.</summary>
        public CWCCSetup StoreSetup(Action<CWCCSetup> set = null)
        {
            var setup = new CWCCSetup { DataCenterURI = Url, ClientID = ClientID, ClientSecret = Secret, CompanyUUID = Company, ConcurToken = RequestToken };
            // The refresh token comes from the running server, so the server must already be up
            // when the setup is stored.
            setup.RefreshToken = new ConcurHandler().GetRefreshToken(setup, null);
            set?.Invoke(setup);
            var g = new PXGraph();
            setup = (CWCCSetup)g.Caches[typeof(CWCCSetup)].Insert(setup);
            g.Persist();
            return setup;
        }

        public void Dispose()
        {
            server.Dispose();
            // The server is disposed first so it no longer holds files in the folder being
            // deleted.
            Directory.Delete(Dir, true);
        }
    }
}
