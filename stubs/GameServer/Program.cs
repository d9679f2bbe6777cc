// Stand-in for Swampy Fish's game server (it can't be reached here): the five swampyfish/*.php requests on
// 127.0.0.1, with the users and each one's best score kept in memory. Not the real server's code.
// Run: dotnet run --project stubs/GameServer -- PORT [SPECIAL_EVENT]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Serve(int.Parse(args[0]), args.Length > 1 ? args[1] : "");
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Serve(int port, string specialEvent)
        {
            var scores = new Dictionary<string, int>();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/swampyfish/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    var query = context.Request.QueryString;
                    string user = query["username"] ?? "", answer = "";
                    lock (scores)
                        switch (context.Request.Url.AbsolutePath)
                        {
                            case "/swampyfish/eventSpecials.php":
                                answer = specialEvent;
                                break;
                            case "/swampyfish/userExist.php":
                                answer = scores.ContainsKey(user) ? "True" : "False";
                                break;
                            case "/swampyfish/post.php":
                                int.TryParse(query["score"], out int score);
                                scores[user] = Math.Max(scores.GetValueOrDefault(user), score);
                                break;
                            case "/swampyfish/deleteUser.php":
                                scores.Remove(user);
                                break;
                            case "/swampyfish/swampyfish.php":
                                answer = string.Concat(scores.OrderByDescending(p => p.Value).Select(p => p.Key + ":" + p.Value + ","));
                                break;
                            default:
                                context.Response.StatusCode = 404;
                                break;
                        }
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                        writer.Write(answer);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }
    }
}
