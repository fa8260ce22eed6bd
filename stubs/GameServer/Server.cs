// Stand-in for the game's servers: one HTTP listener on 127.0.0.1 that answers the settings server,
// the game server's handler.php, the social network's API and the connectivity check by path.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private CancellationTokenSource mStop;

        public Server(int port, string dataFile = null)
        {
            Port = port;
            State = PlayerState.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "player.json"));
            Game = new GameHandlers(State);
            Social = new SocialApi(State);
            mListener.Prefixes.Add(BaseUrl);
        }

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        public PlayerState State { get; private set; }
        public GameHandlers Game { get; private set; }
        public SocialApi Social { get; private set; }

        /// <summary>Host map for the engine stand-in's GAME_HOST_MAP setting: every host to this server.</summary>
        public string HostMap { get { return "*=127.0.0.1:" + Port; } }

        public void Start()
        {
            mListener.Start();
            mStop = new CancellationTokenSource();
            Task.Run(() => Loop(mStop.Token));
        }

        public void Dispose()
        {
            if (mStop != null) mStop.Cancel();
            if (mListener.IsListening) mListener.Stop();
            mListener.Close();
        }

        private async Task Loop(CancellationToken stop)
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = await mListener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string path = req.Url.AbsolutePath;
            byte[] answer;
            string type = "application/json";
            try
            {
                lock (State)
                {
                    if (path.EndsWith("/handler.php"))
                        answer = Encoding.UTF8.GetBytes(Game.HandleBatch(req.QueryString["cmds"], body, req.Headers["Cookie"]));
                    else if (path.StartsWith("/method/"))
                        answer = Encoding.UTF8.GetBytes(Social.Handle(path.Substring("/method/".Length), req.QueryString));
                    else if (path.EndsWith(".txt"))
                    {
                        // Any path ending in .txt gets this fixed body here, while the real
                        // connectivity check returns "Microsoft NCSI" only for its own ncsi.txt
                        // file.
                        answer = Encoding.UTF8.GetBytes("Microsoft NCSI");
                        type = "text/plain";
                    }
                    else if (path.StartsWith("/bundles/"))
                    {
                        answer = Game.Bundle(path.Substring("/bundles/".Length));
                        type = "text/plain";
                    }
                    else if (path.EndsWith(".jpg") || path.EndsWith(".png"))
                    {
                        answer = BlankImage;
                        type = "image/png";
                    }
                    else
                        answer = Encoding.UTF8.GetBytes(Settings(body));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] " + e);
                ctx.Response.StatusCode = 500;
                answer = Encoding.UTF8.GetBytes(e.Message);
            }
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = answer.Length;
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }

        /// <summary>The settings server: names the game server's URL for the client's project.</summary>
        private string Settings(string body)
        {
            JsonNode request = null;
            try { request = JsonNode.Parse(body); } catch (Exception) { }
            if (request == null || (string)request["project"] == null)
                return new JsonObject { ["status"] = "error", ["errorCode"] = 1, ["errorMsg"] = "no project" }.ToJsonString();
            return new JsonObject
            {
                ["status"] = "ok",
                ["data"] = new JsonObject { ["urlApi"] = State.GameServerUrl }
            }.ToJsonString();
        }

        // A 1x1 transparent PNG: missing art is a blank placeholder.
        private static readonly byte[] BlankImage = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
    }
}
