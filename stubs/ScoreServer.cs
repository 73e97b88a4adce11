// Stand-in for the game's score server: an HTTP listener on a free loopback port that keeps each
// posted score (fields name, score, table) under its table and answers with that table's scores.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public static class ScoreServer {
	static Dictionary<string, List<string>> tables = new Dictionary<string, List<string>>();

	/// <summary>Starts listening and returns the URL to post to.</summary>
	public static string start(){
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(() => { while(true) answer(listener.GetContext()); }){ IsBackground = true }.Start();
		return url;
	}

	static void answer(HttpListenerContext _context){
		var form = HttpUtility.ParseQueryString(new StreamReader(_context.Request.InputStream).ReadToEnd());
		List<string> scores;
		if(!tables.TryGetValue(form["table"], out scores)) tables[form["table"]] = scores = new List<string>();
		scores.Add(form["name"] + " " + form["score"]);
		byte[] body = Encoding.UTF8.GetBytes(form["table"] + ": " + string.Join(", ", scores));
		_context.Response.OutputStream.Write(body, 0, body.Length);
		_context.Response.Close();
	}
}
