// Stand-in for the transfers sign-in server: checks the posted username and password against a users file and
// answers with the TokenDto JSON (a fresh token, an expiry hours ahead, the user's names and role) or 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SignInServer
{
    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string FullName { get; set; }
        public string Role { get; set; }
    }

    public sealed class Server : IDisposable
    {
        public const string DefaultUrl = "http://localhost:5080/";
        readonly HttpListener listener = new HttpListener();
        readonly List<User> users;

        public Server(string url, string usersFile)
        {
            users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(usersFile));
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) when (!listener.IsListening) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var (status, body) = (404, "");
            if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.Equals("/api/account/login", StringComparison.OrdinalIgnoreCase))
                (status, body) = Login(new StreamReader(context.Request.InputStream).ReadToEnd());
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        (int, string) Login(string json)
        {
            JObject query;
            try { query = JObject.Parse(json); }
            catch (JsonException) { return (400, ""); }
            var username = (string)query.GetValue("username", StringComparison.OrdinalIgnoreCase);
            var password = (string)query.GetValue("password", StringComparison.OrdinalIgnoreCase);
            var user = users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase) && u.Password == password);
            if (user == null)
                return (401, "");
            return (200, JsonConvert.SerializeObject(new
            {
                Token = Guid.NewGuid().ToString("N"),
                ExpiryDate = DateTime.Now.AddHours(8),
                user.Username,
                user.Role,
                user.FullName
            }));
        }

        public void Dispose() => listener.Close();

        static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : DefaultUrl;
            var usersFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "users.json");
            using var server = new Server(url, usersFile);
            Console.WriteLine("Sign-in server stand-in listening on " + url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
