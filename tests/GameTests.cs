using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable {
	private const string c_PassWord = "ANALYTICS_PASSWORD_PLACEHOLDER";
	/// <summary>
	/// No test starts a server on this port, so a post to it fails and leaves its data queued.
	/// </summary>
	private const int c_NoServerPort = 18430;
	/// <summary>
	/// One temporary log per test, shared by every server that test starts, so Payloads lists them
	/// in the order they were accepted.
	/// </summary>
	private string m_LogPath = Path.GetTempFileName();
	private List<StatsCollector> m_lServers = new List<StatsCollector>();

	/// <summary>
	/// The server accepts user name dataCollector with the given password, and later posts go to
	/// it.
	/// </summary>
	private void StartServer(int port,string passWord,string questionnaireReward) {
		StatsCollector server = new StatsCollector(port,"dataCollector",passWord,questionnaireReward,m_LogPath);
		server.Start();
		m_lServers.Add(server);
		UseServer(port);
	}

	/// <summary>
	/// WWW reads this variable when each request is built, so switching it only affects posts made
	/// afterwards.
	/// </summary>
	private static void UseServer(int port) {
		Environment.SetEnvironmentVariable("WWW_SERVER_URL","http://127.0.0.1:"+port);
	}

	// Starts the game as a scene holding GameMaster would, from an empty saved game.
	private static void StartGame() {
		// With the values cleared, Settings finds no idToken, so the game starts as a clean
		// install.
		PlayerPrefs.DeleteAll();
		new GameObject("GameMaster").AddComponent<GameMaster>();
		Engine.RunUntilIdle();
	}

	// Each payload the server kept: idToken, lostData and the payload.
	private string[][] Payloads() {
		// The limit of 3 keeps any tab inside a payload in the third field.
		return File.ReadAllLines(m_LogPath).Select(line => line.Split('\t',3)).ToArray();
	}

	private static string SessionId(string payload) {
		return JsonDocument.Parse(payload).RootElement.GetProperty("sessionId").GetString();
	}

	public void Dispose() {
		m_lServers.ForEach(server => server.Stop());
		File.Delete(m_LogPath);
	}

	[Fact]
	public void AirportTableLoadsEverySpriteItNames() {
		Airport.Initialize();
		foreach( sAirport airport in Airport.s_aAirports ) {
			Assert.All(new Sprite[]{ airport.m_hAirPort, airport.m_hBg1, airport.m_hBg1Top, airport.m_hGangway, airport.m_hWall, airport.m_hWallRight, airport.m_hWallBottom }, Assert.NotNull);
			Sprite[] aMenuSprites = { airport.m_hDayBackdrop, airport.m_hBackdropBottom, airport.m_hMenuAgents, airport.m_hNightBackdrop, airport.m_hNightBackdropBottom };
			// The R&D Lab entry is expected to load no menu sprites, while every other airport
			// must load all of them.
			if( airport.m_Name == "R&D Lab" ) {
				Assert.All(aMenuSprites, Assert.Null);
			} else {
				Assert.All(aMenuSprites, Assert.NotNull);
			}
		}
	}

	[Fact]
	public void BagDefinitionKeepsItsLayers() {
		sBagDefLayer[] aLayers = { new sBagDefLayer(default(eBaggageMaterial),"box") };
		sBagDef bagDef = new sBagDef(1,"bag","open","closed",default(ePassengerType),aLayers,new int[]{1},new int[][]{new int[]{4}},null,null,null,null,null,null,null,null,1,2,3,4,30);
		// Same checks that the very array passed in is held.
		Assert.Same(aLayers,bagDef.m_aLayers);
		Assert.Equal("box",bagDef.m_aLayers[0].m_BoxName);
	}

	[Fact]
	public void SessionStartKeepsTheIdTokenAndTheNextDayUsesTheSessionId() {
		StartServer(18431,c_PassWord,null);
		StartGame();
		string[] session = Payloads()[0];
		// The session start comes first, with newInstall 1 and an empty sessionId, which makes the
		// server issue a new sessionId.
		Assert.Matches("^\\{\"device\":\""+Environment.MachineName+"\",\"systemName\":\"Android\",\"systemVersion\":\"[0-9.]+\",\"appRev\":1,\"localizedTime\":\"\\d\\d:\\d\\d:\\d\\d\",\"newInstall\":1,\"sessionId\":\"\"\\}$",session[2]);
		Assert.Equal(session[0],Settings.s_Instance.GetIdToken());
		Assert.Contains(session[0],File.ReadAllText(Path.Combine(AppContext.BaseDirectory,"PlayerPrefs.json")));
		// A fresh Settings reads PlayerPrefs again, proving the idToken was saved and the install
		// no longer counts as clean.
		Settings settings = new GameObject("Settings").AddComponent<Settings>();
		Assert.Equal(session[0],settings.GetIdToken());
		Assert.False(settings.GetIsCleanInstall());

		Analytics.getInstance().startDay(0);
		Analytics.getInstance().reportDayStatistics(0,"passed",1,100);
		Engine.RunUntilIdle();
		string[] day = Payloads().Last();
		Assert.Equal(session[0],day[0]);
		// The day carries the sessionId issued at session start, not the empty one.
		Assert.NotEqual("",SessionId(day[2]));
	}

	[Fact]
	public void DayStatisticsCarryTheCountsBagsAndMenuEventsInOneRequest() {
		StartServer(18432,c_PassWord,null);
		StartGame();
		Analytics analytics = Analytics.getInstance();
		analytics.startDay(6);
		analytics.passengerProcessed();
		analytics.passengerProcessed();
		analytics.legalItems(3);
		analytics.illegalItems(2);
		analytics.illegalItemFound();
		analytics.rareItems(1);
		analytics.falseMark();
		analytics.addBag(new Baggage(true,new BaggageItem[]{
			new BaggageItem(new sItemDef(5),true,false,true,3,new Vector3(10,-20,0),Mathf.PI/2),
			new BaggageItem(new sItemDef(9),false,true,false,0,new Vector3(1,2,0),0),
			new BaggageItem(new sItemDef(7),false,false,false,0,new Vector3(0,0,0),0)
		},40,6),2,3);
		analytics.buttonPress(4);
		analytics.buttonPress(12);
		analytics.reportDayStatistics(1,"passed",2,5000);
		Engine.RunUntilIdle();

		string[][] aPayloads = Payloads();
		// Three payloads: the session start, then the menu events and the day statistics.
		Assert.Equal(3,aPayloads.Length);
		Assert.Matches("\"menuEvents\":\"\\d\\d:\\d\\d:\\d\\d:04,\\d\\d:\\d\\d:\\d\\d:12\"",aPayloads[1][2]);
		string day = aPayloads[2][2];
		Assert.Contains(",\"day\":1,\"status\":\"passed\",",day);
		Assert.Contains(",\"rank\":2,\"gameTime\":5000,\"passengers\":2,",day);
		Assert.Contains(",\"legalItems\":3,\"illegalItems\":2,\"illegalItemsFound\":1,\"rareItems\":1,\"rareItemsFound\":0,\"bags1Illegal\":0,\"bags2Illegal\":1,\"bags3Illegal\":0,\"falseCalls\":0,\"falseMarks\":1,\"upgrades\":6,",day);
		// Rotation PI/2 is expected as 90, so it is sent in degrees, and the items keep their
		// order in the bag.
		Assert.Contains(",\"bags\":[{\"type\":163,\"time\":40,\"upgrades\":6,\"items\":[\"204805:10:-20:0:90\",\"16393:1:2:1:0\",\"32775:0:0:2:0\"]}],",day);
	}

	[Fact]
	public void FlashChallengeReportsTheCardsInMillisecondsAndCountsTheAnswers() {
		StartServer(18433,c_PassWord,null);
		StartGame();
		SimFlashChallenge.s_Instance.ItemProcessed(new sProcessedFlashItem(1,true,5,0.5f,1.2345f,1.5f,2f,2.25f),true);
		SimFlashChallenge.s_Instance.ItemProcessed(new sProcessedFlashItem(2,false,8,2.5f,3f,3.5f,4f,4.5f),true);
		Analytics.getInstance().reportFlashChallenge();
		Engine.RunUntilIdle();
		// 1.2345 s is expected as 1234, so times are cut to milliseconds, not rounded, and the
		// total time 4500 matches the last card's move-out time.
		Assert.Contains("\"flashCards\":\"1:1:5:500:1234:1500:2000:2250,2:0:8:2500:3000:3500:4000:4500\",\"flashCardItems\":2,\"flashCardsCorrect\":1,\"flashCardsWrong\":1,\"flashCardsTotalTime\":4500,",Payloads().Last()[2]);
	}

	[Fact]
	public void FailedUploadsStayQueuedUntilTheServerTakesThem() {
		UseServer(c_NoServerPort);
		StartGame();
		// The session start went to the port with no server, so one upload is counted as lost.
		Assert.Equal(1,Settings.s_Instance.GetLostData());
		StartServer(18434,"another password",null);
		Analytics.getInstance().reportFlashChallenge();
		Engine.RunUntilIdle();
		Assert.Equal(2,Settings.s_Instance.GetLostData());
		// The server answers ERROR for the wrong password before logging anything, so the count
		// rises to 2.
		Assert.Empty(Payloads());

		StartServer(18435,c_PassWord,null);
		Analytics.getInstance().reportFlashChallenge();
		Engine.RunUntilIdle();
		string[][] aPayloads = Payloads();
		Assert.Equal(3,aPayloads.Length);
		// Each logged payload carries lostData 2, the count sent with it, and the successful
		// upload then resets the count to 0.
		Assert.All(aPayloads,payload => Assert.Equal("2",payload[1]));
		Assert.Contains("\"newInstall\":1",aPayloads[0][2]);
		Assert.Equal(0,Settings.s_Instance.GetLostData());

		// The payload of a send that fails while an earlier one is in flight stays queued for the next.
		Analytics.getInstance().reportDayStatistics(0,"passed",1,100);
		// The day statistics are still in flight when the flash challenge fails against the port
		// with no server.
		UseServer(c_NoServerPort);
		Analytics.getInstance().reportFlashChallenge();
		Engine.RunUntilIdle();
		UseServer(18435);
		Analytics.getInstance().reportFlashChallenge();
		Engine.RunUntilIdle();
		// The second key of each payload names its kind, so the failed flash challenge is expected
		// after the day's two payloads, sent with the next one.
		Assert.Equal(new[]{ "menuEvents", "day", "flashCards", "flashCards" },Payloads().Skip(3).Select(payload => JsonDocument.Parse(payload[2]).RootElement.EnumerateObject().ElementAt(1).Name));
	}

	[Fact]
	public void QuestionnaireRewardIsAwardedOnceAndSaved() {
		StartServer(18436,c_PassWord,"500");
		StartGame();
		Analytics.getInstance().reportFlashChallenge();
		Engine.RunUntilIdle();
		Assert.Equal(2,Payloads().Length);
		// The server sends the reward with both answers, yet bucks come to 500, not 1000, so the
		// reward is given once and also reaches the saved file.
		Assert.Equal(500,PlayerPrefs.GetInt("bucks"));
		Assert.Contains("\"bucks\":\"500\"",File.ReadAllText(Path.Combine(AppContext.BaseDirectory,"PlayerPrefs.json")));
	}
}
