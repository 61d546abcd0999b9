// Stand-in for the contest server, a game's server that is not rebuilt: on 127.0.0.1 at a free port, a GET
// answers the contest URL it was given (as url.txt), a POST answers the place of its user_scores among all
// the scores posted so far, 1 for the best.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class ContestServer
{
    public readonly string Url;
    public readonly string ContestUrl;
    readonly HttpListener listener = new();
    readonly List<int> scores = new();

    public ContestServer(string contestUrl = null)
    {
        Url = "http://127.0.0.1:" + FreePort() + "/";
        ContestUrl = contestUrl ?? Url + "add_new_result";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    public static int FreePort()
    {
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext c = await listener.GetContextAsync();
            string answer = ContestUrl;
            if (c.Request.HttpMethod == "POST")
            {
                int score = int.Parse(HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd())["user_scores"]);
                lock (scores)
                {
                    scores.Add(score);
                    answer = (scores.Count(s => s > score) + 1).ToString();
                }
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            c.Response.OutputStream.Write(body);
            c.Response.Close();
        }
    }
}
