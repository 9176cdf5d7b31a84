// Stand-in replacement for Concur's web API, written from the package's calls in src/ConcurHandler.cs; bound to 127.0.0.1 only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace ConcurServer
{
    public class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataDir;
        readonly string baseUrl;
        readonly HashSet<string> accessTokens = new HashSet<string>();
        readonly object fileLock = new object();
        readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public Server(int port, string dataDir)
        {
            this.dataDir = dataDir;
            baseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        class Reply
        {
            public int Status; public byte[] Body; public string Type;
            public Reply(int status, byte[] body, string type) { Status = status; Body = body; Type = type; }
        }

        Reply Json(int status, object value) => new Reply(status, Encoding.UTF8.GetBytes(json.Serialize(value)), "application/json; charset=utf-8");
        Reply Error(int status, string error, string description) =>
            Json(status, new Dictionary<string, object> { { "error", error }, { "error_description", description } });

        void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try { reply = Route(ctx.Request); }
            catch (Exception ex) { reply = Error(500, "server_error", ex.Message); }
            try
            {
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.Type;
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        Reply Route(HttpListenerRequest req)
        {
            string body;
            using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            string[] seg = req.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            string method = req.HttpMethod.ToUpperInvariant();
            string path = string.Join("/", seg).ToLowerInvariant();

            if (path == "oauth2/v0/token" && method == "POST") return Token(body);
            if (seg.Length == 0 || !seg[0].Equals("api", StringComparison.OrdinalIgnoreCase)) return Error(404, "not_found", "Unknown path");

            string auth = req.Headers["Authorization"] ?? "";
            bool authorized;
            lock (accessTokens)
                authorized = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && accessTokens.Contains(auth.Substring(7).Trim());
            if (!authorized) return Error(401, "invalid_token", "Missing or unknown bearer token");

            if (path == "api/v3.1/invoice/vendors" && (method == "POST" || method == "PUT")) return Vendors(body, method == "POST");
            if (method != "GET" || seg.Length < 4 || string.Join("/", seg.Take(4)).ToLowerInvariant() != "api/expense/extract/v1.0"
                || seg.Skip(4).Any(s => !SafeName(s)))
                return Error(404, "not_found", "Unknown path");
            if (seg.Length == 4) return ListExtracts();
            string extractDir = Path.Combine(dataDir, "extracts", seg[4]);
            if (seg.Length < 6 || !seg[5].Equals("job", StringComparison.OrdinalIgnoreCase) || !Directory.Exists(extractDir))
                return Error(404, "not_found", "Unknown extract or path");
            if (seg.Length == 6) return ListJobs(seg[4], Path.Combine(extractDir, "jobs"));
            if (seg.Length == 8 && seg[7].Equals("file", StringComparison.OrdinalIgnoreCase))
            {
                string file = Path.Combine(extractDir, "jobs", seg[6]);
                if (!File.Exists(file)) return Error(404, "not_found", "Unknown job");
                bool zip = seg[6].EndsWith(".zip", StringComparison.OrdinalIgnoreCase);
                return new Reply(200, File.ReadAllBytes(file), zip ? "application/zip" : "text/plain; charset=utf-8");
            }
            return Error(404, "not_found", "Unknown path");
        }

        static bool SafeName(string s) => s != "." && s != ".." && s.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;

        Dictionary<string, string> Credentials()
        {
            var d = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(dataDir, "credentials")))
            {
                int i = line.IndexOf('=');
                if (i > 0) d[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            return d;
        }

        Reply Token(string body)
        {
            var form = HttpUtility.ParseQueryString(body);
            var cred = Credentials();
            Func<string, string, bool> same = (field, key) => cred.TryGetValue(key, out string v) && v != "" && form[field] == v;
            if (!same("client_id", "client_id") || !same("client_secret", "client_secret"))
                return Error(401, "invalid_grant", "Unknown client or wrong secret");
            string refresh;
            string tokensFile = Path.Combine(dataDir, "refresh_tokens");
            if (form["grant_type"] == "password" && form["credtype"] == "authtoken")
            {
                if (!same("username", "company_uuid") || !same("password", "request_token"))
                    return Error(401, "invalid_grant", "Wrong company or request token");
                refresh = Guid.NewGuid().ToString("N");
                lock (fileLock) File.AppendAllText(tokensFile, refresh + Environment.NewLine);
            }
            else if (form["grant_type"] == "refresh_token")
            {
                refresh = form["refresh_token"] ?? "";
                bool known;
                lock (fileLock)
                    known = refresh != "" && File.Exists(tokensFile) && File.ReadAllLines(tokensFile).Any(l => l.Trim() == refresh);
                if (!known) return Error(401, "invalid_grant", "Unknown refresh token");
            }
            else return Error(401, "invalid_grant", "Unsupported grant");

            string access = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            lock (accessTokens) accessTokens.Add(access);
            // The reply states expires_in and refresh_expires_in, but this stub never drops a
            // token, so an access token keeps working for the life of the process; Concur rejects
            // it once it has expired.
            return Json(200, new Dictionary<string, object> {
                { "refresh_token", refresh }, { "access_token", access }, { "expires_in", 3600 },
                { "refresh_expires_in", 15552000 }, { "token_type", "Bearer" }, { "id_token", "" },
                { "scope", "" }, { "geolocation", baseUrl } });
        }

        Reply ListExtracts()
        {
            string root = Path.Combine(dataDir, "extracts");
            var list = new List<object>();
            if (Directory.Exists(root))
                foreach (string dir in Directory.GetDirectories(root).OrderBy(d => Path.GetFileName(d), StringComparer.Ordinal))
                {
                    string id = Path.GetFileName(dir), nameFile = Path.Combine(dir, "name.txt");
                    string url = baseUrl + "/api/expense/extract/v1.0/" + id;
                    list.Add(new Dictionary<string, object> {
                        { "id", url }, { "name", File.Exists(nameFile) ? File.ReadAllText(nameFile).Trim() : id },
                        { "job-link", url + "/job" } });
                }
            return Json(200, list);
        }

        Reply ListJobs(string extractId, string jobsDir)
        {
            var list = new List<object>();
            if (Directory.Exists(jobsDir))
                foreach (string file in Directory.GetFiles(jobsDir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
                {
                    string url = baseUrl + "/api/expense/extract/v1.0/" + extractId + "/job/" + Path.GetFileName(file);
                    string time = File.GetLastWriteTimeUtc(file).ToString("yyyy-MM-ddTHH:mm:ssZ");
                    list.Add(new Dictionary<string, object> {
                        { "id", url }, { "status", "Complete" }, { "start-time", time }, { "stop-time", time },
                        { "status-link", url + "/status" }, { "file-link", url + "/file" } });
                }
            return Json(200, list);
        }

        Reply Vendors(string body, bool insert)
        {
            Dictionary<string, object> doc;
            try { doc = json.Deserialize<Dictionary<string, object>>(body); }
            catch (Exception) { return Error(400, "bad_request", "Body is not valid JSON"); }
            if (doc == null || !doc.TryGetValue("Vendor", out object v) || !(v is ArrayList vendors))
                return Error(400, "bad_request", "Body has no Vendor array");
            var items = new List<Dictionary<string, object>>();
            foreach (object o in vendors)
            {
                var item = o as Dictionary<string, object>;
                if (item == null || !item.TryGetValue("VendorCode", out object code) || string.IsNullOrEmpty(code as string))
                    return Error(400, "bad_request", "Every vendor needs a non-empty VendorCode");
                items.Add(item);
            }
            string dir = Path.Combine(dataDir, "vendors");
            lock (fileLock)
            {
                Directory.CreateDirectory(dir);
                Func<Dictionary<string, object>, string> fileOf = item => Path.Combine(dir,
                    new string(((string)item["VendorCode"]).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()) + ".json");
                if (!insert)
                    foreach (var item in items)
                        if (!File.Exists(fileOf(item)))
                            return Error(404, "not_found", "Vendor " + item["VendorCode"] + " is not kept");
                foreach (var item in items) File.WriteAllText(fileOf(item), json.Serialize(item));
            }
            return Json(200, new Dictionary<string, object> { { "Vendor", items } });
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine("usage: ConcurServer <port> <dataDir>"); Environment.Exit(2); }
            int port = int.Parse(args[0]);
            new Server(port, args[1]);
            Console.WriteLine("Concur replacement listening on http://127.0.0.1:" + port + "/ with data " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
