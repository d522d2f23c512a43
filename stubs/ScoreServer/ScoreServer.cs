// A plain stand-in of the online leaderboard server that src/WanScore talks to, on 127.0.0.1 and
// in memory: submit.php keeps each player's best score for each game, scores.php lists the best
// ten. Started as: dotnet run --project stubs/ScoreServer -- PORT SECRET
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class ScoreServer
{
    class Entry
    {
        public string Game, UniqueId, Name, Metadata;
        public int Score;
        public DateTime Timestamp;
    }

    readonly HttpListener listener = new HttpListener();
    readonly string secret;
    readonly Dictionary<(string, string), Entry> best = new Dictionary<(string, string), Entry>();

    static void Main(string[] args)
    {
        new ScoreServer(int.Parse(args[0]), args[1]);
        Console.WriteLine("Score server on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public ScoreServer(int port, string secret)
    {
        this.secret = secret;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string answer;
            lock (best)
            {
                answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Answer(string path, System.Collections.Specialized.NameValueCollection query)
    {
        string game = query["game"], uniqueId = query["unique_id"];
        if (game == null || uniqueId == null) return "error: game and unique_id are needed";
        if (path == "/scores.php")
        {
            var rows = best.Values.Where(e => e.Game == game).OrderByDescending(e => e.Score).Take(10)
                .Select(e => string.Join(" ", new[] { e.Name, e.UniqueId == uniqueId ? "true" : "false", e.Timestamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), e.Score.ToString(CultureInfo.InvariantCulture), e.Metadata }
                    .Select(field => Convert.ToBase64String(Encoding.UTF8.GetBytes(field)))));
            return string.Join("\n", rows);
        }
        if (path != "/submit.php") return "error: no such page";
        if (!int.TryParse(query["score"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int score)) return "error: bad score";
        // The client's WanScoreHelper.VerifyScore: secret, game hash, unique id and score, hashed.
        byte[] hash = SHA512.HashData(Encoding.UTF8.GetBytes(secret + game + uniqueId + query["score"]));
        if (query["verification"] != Convert.ToHexString(hash).ToLowerInvariant()) return "error: verification failed";
        string metadata = query["metadata"] ?? "";
        if (best.TryGetValue((game, uniqueId), out Entry entry) && entry.Score >= score) return "ok";
        best[(game, uniqueId)] = new Entry
        {
            Game = game,
            UniqueId = uniqueId,
            Name = query["name"] ?? "",
            Score = score,
            Metadata = metadata.Length > 4096 ? "" : metadata,
            Timestamp = DateTime.UtcNow
        };
        return "ok";
    }
}
