// Stand-in for the analytics server that Analytics.send() posts to: it takes the form on 127.0.0.1,
// checks the user name and password, issues idTokens and sessionIds, and keeps every payload it
// accepts.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

/// <summary>
/// Serves http://127.0.0.1:port/analytics/dataCollector/. Its settings are its public fields; run
/// alone, it reads them from the environment variables STATS_PORT (8080), STATS_USERNAME,
/// STATS_PASSWORD, STATS_QUESTIONNAIRE_REWARD (none) and STATS_LOG (payloads.log).
/// </summary>
public class StatsCollector {
	public int m_Port;
	public string m_UserName;
	public string m_PassWord;
	public string m_QuestionnaireReward;
	public string m_LogPath;
	private HttpListener m_hListener = new HttpListener();

	public StatsCollector(int Port,string UserName,string PassWord,string QuestionnaireReward,string LogPath) {
		m_Port=Port;
		m_UserName=UserName;
		m_PassWord=PassWord;
		m_QuestionnaireReward=QuestionnaireReward;
		m_LogPath=LogPath;
	}

	public static void Main() {
		StatsCollector collector = new StatsCollector(int.Parse(Environment.GetEnvironmentVariable("STATS_PORT") ?? "8080"),
			Environment.GetEnvironmentVariable("STATS_USERNAME"),Environment.GetEnvironmentVariable("STATS_PASSWORD"),
			Environment.GetEnvironmentVariable("STATS_QUESTIONNAIRE_REWARD"),Environment.GetEnvironmentVariable("STATS_LOG") ?? "payloads.log");
		collector.Start();
		Console.WriteLine("Listening on http://127.0.0.1:"+collector.m_Port+"/analytics/dataCollector/, keeping payloads in "+collector.m_LogPath);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start() {
		m_hListener.Prefixes.Add("http://127.0.0.1:"+m_Port+"/analytics/dataCollector/");
		m_hListener.Start();
		Task.Run(Serve);
	}

	public void Stop() {
		m_hListener.Close();
	}

	private async Task Serve() {
		try {
			while( true ) {
				HttpListenerContext context = await m_hListener.GetContextAsync();
				byte[] reply = Encoding.UTF8.GetBytes(Answer(new StreamReader(context.Request.InputStream).ReadToEnd()));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(reply);
				context.Response.Close();
			}
		} catch( Exception ) when( !m_hListener.IsListening ) {
		}
	}

	/// <summary>
	/// Answers one urlencoded form: ERROR for a wrong user name or password or a data[] entry that
	/// isn't JSON, else OK with the idToken, a new sessionId when an entry's sessionId is empty, and
	/// the questionnaire reward when one is set.
	/// </summary>
	private string Answer(string body) {
		NameValueCollection form = HttpUtility.ParseQueryString(body);
		string[] aData = form.GetValues("data[]") ?? new string[0];
		string error = "{\"status\":\"ERROR\"}";
		if( form["userName"] != m_UserName || form["passWord"] != m_PassWord ) {
			return error;
		}
		bool bNewSession = false;
		foreach( string data in aData ) {
			try {
				bNewSession |= JsonDocument.Parse(data).RootElement.TryGetProperty("sessionId",out JsonElement sessionId) && sessionId.ToString() == "";
			} catch( JsonException ) {
				return error;
			}
		}
		Dictionary<string,string> answer = new Dictionary<string,string>();
		answer["status"] = "OK";
		answer["idToken"] = string.IsNullOrEmpty(form["idToken"]) ? Guid.NewGuid().ToString("N") : form["idToken"];
		if( bNewSession ) {
			answer["sessionId"] = Guid.NewGuid().ToString("N");
		}
		if( m_QuestionnaireReward != null ) {
			answer["questionnaireReward"] = m_QuestionnaireReward;
		}
		foreach( string data in aData ) {
			string line = answer["idToken"]+"\t"+form["lostData"]+"\t"+data;
			File.AppendAllText(m_LogPath,line+"\n");
			Console.WriteLine(line);
		}
		return JsonSerializer.Serialize(answer);
	}
}
