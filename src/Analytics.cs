/*
 * Collects gameplay and menu statistics, builds them into JSON strings by hand and posts them in
 * batches to a remote collector. Game code calls startDay to reset the per-day counters, then the
 * counter methods, addBag and buttonPress during play. At the end of the day it calls
 * reportDayStatistics, which queues the menu events and the day summary and starts a send.
 * startGameSession and reportFlashChallenge each queue one payload and send it at once. Payloads
 * stay in m_lPostData until a reply with status OK removes them, so a failed post is retried with
 * the next report.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

using System;
using System.Collections;
using SimpleJSON;

/// <summary>
/// One queued JSON payload. m_bSent is set while a request carries the payload, so that no other
/// send carries it too.
/// </summary>
public class AnalyticsPostData {
	public bool m_bSent;
	public string m_Data;

	public AnalyticsPostData(string data) {
		m_bSent = false;
		m_Data = data;
	}
}

/// <summary>
/// One bag that addBag packed for the day statistics.
/// </summary>
public class AnalyticsBagData {
	/// <summary>
	/// Packed as level&lt;&lt;6, then 0x20 when the bag is suspected, then the type in the low five
	/// bits. For example, level 3, suspected, type 2 gives 192+32+2 = 226. A type above 31 would
	/// reach into the suspected bit.
	/// </summary>
	public short m_Type;
	/// <summary>
	/// Cast from the bag's scanner time to ushort, so in the default unchecked context values above
	/// 65535 wrap.
	/// </summary>
	public ushort m_TimeInScanner;
	public ushort m_bfActiveUpgrades;
	public AnalyticsItemData[] m_aItems;
}

/// <summary>
/// One item of a packed bag: its id and flags, its position and its rotation in degrees.
/// </summary>
public class AnalyticsItemData {
	/// <summary>
	/// Holds the item definition id in the low bits, 0x8000 for an illegal item that is not rare,
	/// 0x4000 for rare, 0x2000 for marked, and the tapped time in the top 16 bits. Id 12, rare and
	/// marked, with tapped time 3, gives 0x3600C. Ids of 0x2000 and above would overlap the flag
	/// bits.
	/// </summary>
	public uint m_ItemData;
	public short m_X;
	public short m_Y;
	/// <summary>
	/// addBag stores the item's index within the bag here, not a coordinate.
	/// </summary>
	public short m_Z;
	/// <summary>
	/// Degrees truncated toward zero, so a rotation of 1.0 radian is stored as 57.
	/// </summary>
	public short m_Rot;
}

/// <summary>
/// One menu button press, stamped with the device's local wall-clock time at the moment it is
/// created.
/// </summary>
public class AnalyticsButtonPress {
	public short m_ButtonId;
	public byte m_Hour;
	public byte m_Minute;
	public byte m_Second;

	public AnalyticsButtonPress(short buttonId) {
		DateTime d = DateTime.Now;
		m_Hour = (byte)d.Hour;
		m_Minute = (byte)d.Minute;
		m_Second = (byte)d.Second;
		m_ButtonId = buttonId;
	}
}

public class Analytics : MonoBehaviour {
	/// <summary>
	/// Read from Settings in startGameSession and replaced whenever a reply carries idToken, in
	/// which case the new value is saved back to Settings.
	/// </summary>
	private string m_IdToken;
	/// <summary>
	/// Starts empty, so the first session payload, and any day started before a reply arrives,
	/// carries an empty sessionId.
	/// </summary>
	private string m_SessionId = string.Empty;
	/// <summary>
	/// Copy of m_SessionId taken in startDay. Every report for a day therefore uses the session id
	/// that was current when the day began, even if a later reply changes m_SessionId.
	/// </summary>
	private string m_CurrentDaySessionId;

	/// <summary>
	/// Payloads that are unsent or not yet confirmed; an entry leaves the list only after an OK
	/// reply to the request that carried it.
	/// </summary>
	private List<AnalyticsPostData> m_lPostData = new List<AnalyticsPostData>();
	/// <summary>
	/// Menu presses gathered until reportMenuEvents turns them into one payload and clears the
	/// list.
	/// </summary>
	private List<AnalyticsButtonPress> m_lMenuData = new List<AnalyticsButtonPress>();

	private List<AnalyticsBagData> m_lBags = new List<AnalyticsBagData>();

	private int m_nPassengers;
	private int m_nAircrafts;
	private int m_nSecurityBreaches;
	private int m_nLegalItems;
	private int m_nIllegalItems;
	private int m_nIllegalItemsFound;
	private int m_nRareItems;
	private int m_nRareItemsFound;
	private int m_nFlightCrew;
	private int m_nFlightCrewDelayed;
	private int m_nFirstClass;
	private int m_nFirstClassDelayed;
	private int m_nNextFlight;
	private int m_nNextFlightNotHeld;
	private int m_nFalselyCalledBags;
	private int m_nFalselyMarkedItems;
	private int m_bfUpgrades;
	private int m_nAirMarshalls;
	private int m_nAirMarshallsOk;
	/// <summary>
	/// Indexed by the number of illegal items in a bag, so illegalItems accepts only 0 to 3. Index
	/// 0 is counted but never reported.
	/// </summary>
	private int[] m_anIllegalBags = new int[4];
	private int m_nTotalStars;
	
	/// <summary>
	/// Set by each Awake, so with several instances the last one to wake wins. getInstance returns
	/// null before any Awake has run.
	/// </summary>
	private static Analytics s_Instance = null;
	
	private void Awake() {
		s_Instance = this;
	}
	
	public static Analytics getInstance() {
		return s_Instance;
	}
	
	/// <summary>
	/// Sends every queued payload that no other request is carrying in one form as repeated "data[]"
	/// fields. Entries are flagged as sent before the request goes out and unflagged when it ends. On
	/// failure they stay queued and go out again with the next send.
	/// </summary>
	private IEnumerator send() {
		WWWForm form = new WWWForm();
		form.AddField("userName","dataCollector");
		form.AddField("passWord","ANALYTICS_PASSWORD_PLACEHOLDER");
		form.AddField("idToken",m_IdToken);
		form.AddField("lostData",Settings.s_Instance.GetLostData());
		// Sends 1 only for a local area network connection, and 0 for a carrier connection or
		// none.
		form.AddField("wifi",Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? 1 : 0);
		List<AnalyticsPostData> lSent = new List<AnalyticsPostData>();
		for( int i=0;i<m_lPostData.Count;i++ ) {
			// Flagged entries are carried by an earlier send that has not finished, so this
			// request leaves them to that send.
			if( m_lPostData[i].m_bSent )
				continue;
			form.AddField("data[]",m_lPostData[i].m_Data);
			m_lPostData[i].m_bSent = true;
			lSent.Add(m_lPostData[i]);
		} 
		using WWW post = new WWW("https://www.stats-collector.example/analytics/dataCollector/",form);
		yield return post;
		// Flags are cleared as soon as the request ends, whatever its result, so a failed batch
		// can be picked up by the next send.
		lSent.ForEach(data => data.m_bSent = false);
		if (post.error == null) {
			JSONNode json = JSON.Parse(post.text);
			if( String.Equals((string)json["status"],"OK",StringComparison.OrdinalIgnoreCase) ) {
				if( json["idToken"] != null ) {
					m_IdToken = (string)json["idToken"];
					Settings.s_Instance.SetIdToken(m_IdToken);
					Settings.s_Instance.Save();
				}
				if( json["sessionId"] != null ) {
					m_SessionId = (string)json["sessionId"];
				}
				// The reward is granted at most once: the Settings flag is checked, then set and
				// saved, and the game is saved right after the bucks are awarded. A non-numeric
				// value makes Int32.Parse throw and ends this coroutine before the queue is
				// trimmed, so the payloads stay queued.
				if( json["questionnaireReward"] != null && json["questionnaireReward"] != "" ) {
					if( !Settings.s_Instance.isLabQuestionnaireRewarded() ) {
						LabFront.s_Instance.AwardBucks(Int32.Parse((string)json["questionnaireReward"]));
						Settings.s_Instance.LabQuestionnaireRewarded();
						Settings.s_Instance.Save();
						GameMaster.s_Instance.Save(false,false);
					}
				}
				Settings.s_Instance.ClearLostData();

				// Only the entries this request carried are removed. Payloads added while it was
				// in flight, or carried by another request, stay for the next send.
				m_lPostData.RemoveAll(lSent.Contains);
			} else {
				// A reply whose status is not OK is handled like a network error, and nothing is
				// removed from the queue.
				Settings.s_Instance.DataOnQueue();
			}
		} else {
			Settings.s_Instance.DataOnQueue();
		}
	}

	public void startGameSession() {
		m_IdToken = Settings.s_Instance.GetIdToken();

		// Reduces the OS description to its first run of digits and dots. From "Android OS 10.0.1
		// / API-29" the first loop stops at the '1' and the second at the following space, leaving
		// "10.0.1". A string with no digits yields an empty version.
		string os = SystemInfo.operatingSystem;
		int i;
		for( i=0;i<os.Length;i++ ) {
			if( os[i]>='0' && os[i]<='9' )
				break;
		}
		os = os.Substring(i);
		for( i=0;i<os.Length;i++ ) {
			if( !((os[i]>='0' && os[i]<='9') || (os[i]=='.')) )
				break;
		}
		os = os.Substring(0,i);
		DateTime dt = DateTime.Now;
		// systemName is always sent as Android, and localizedTime uses two-digit fields, so
		// 9:05:03 becomes "09:05:03".
		string str = "{\"device\":\""+SystemInfo.deviceModel
			+"\",\"systemName\":\"Android"
			+"\",\"systemVersion\":\""+os
			+"\",\"appRev\":"+GameMaster.s_AppBuildNumber
			+",\"localizedTime\":\""+dt.Hour.ToString("D2")+":"+dt.Minute.ToString("D2")+":"+dt.Second.ToString("D2")
			+"\",\"newInstall\":"+(Settings.s_Instance.GetIsCleanInstall() ? "1" : "0")
			+",\"sessionId\":\""+m_SessionId
			+"\"}";
		m_lPostData.Add(new AnalyticsPostData(str));
		StartCoroutine(send());
	}

	/// <summary>
	/// Queues and sends one payload describing the last flash challenge. Each processed item
	/// becomes eight colon-separated fields: type, 1 or 0 for illegal, item id, then five times
	/// converted from seconds to whole milliseconds by truncation.
	/// </summary>
	public void reportFlashChallenge() {
		GameMaster gm = GameMaster.s_Instance;
        string str = "{\"sessionId\":\""+m_CurrentDaySessionId+"\",\"flashCards\":\"";
		int lastTime=0;
		for( int i=0;i<SimFlashChallenge.s_Instance.GetNumProcessedItems();i++ ) {
			if( i != 0 ) {
				str = str + ",";
			}
			sProcessedFlashItem item = SimFlashChallenge.s_Instance.GetProcessedItem(i);
			str = str+string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}",item.m_Type,item.m_bIllegal ? 1 : 0,item.m_ItemId,(int)(item.m_fMoveInTime*1000.0f),(int)(item.m_fWaitTime*1000.0f),(int)(item.m_fStartDragTime*1000.0f),(int)(item.m_fReleaseTime*1000.0f),(int)(item.m_fMoveOutTime*1000.0f));
			// Overwritten on each pass, so the reported total is the move-out time of the last
			// item. With no items it stays 0 and flashCards is an empty string.
			lastTime = (int)(item.m_fMoveOutTime*1000.0f);
		}
		// The day is sent one-based, as GetLastDayPlayed()+1.
		str = str+"\",\"flashCardItems\":"+SimFlashChallenge.s_Instance.GetNumProcessedItems()+",\"flashCardsCorrect\":"+SimFlashChallenge.s_Instance.GetNumCorrect()+",\"flashCardsWrong\":"+SimFlashChallenge.s_Instance.GetNumWrong()+",\"flashCardsTotalTime\":"+lastTime+",\"flashChallengeIllegalItemProbability\":"+SimFlashChallenge.s_Instance.GetIllegalItemProbability()+",\"flashChallengeLevel\":"+gm.GetLastLevelPlayed()+",\"flashChallengeDay\":"+(gm.GetLastDayPlayed()+1)+"}";
		m_lPostData.Add(new AnalyticsPostData(str));
		StartCoroutine(send());
	}
	
	/// <summary>
	/// Turns the stored presses into comma-separated HH:MM:SS:id entries and clears them, but does
	/// not send. D2 pads the id to at least two digits, so button 7 pressed at 09:05:03 becomes
	/// 09:05:03:07, while id 123 stays 123.
	/// </summary>
	private void reportMenuEvents() {
        string menuData = string.Empty;
        for( int i=0;i<m_lMenuData.Count;i++ ) {
            menuData = menuData+string.Format("{0}{1:D2}:{2:D2}:{3:D2}:{4:D2}",i==0 ? string.Empty : ",",m_lMenuData[i].m_Hour,m_lMenuData[i].m_Minute,m_lMenuData[i].m_Second,m_lMenuData[i].m_ButtonId);
        }
        string str = "{\"sessionId\":\""+m_CurrentDaySessionId+"\",\"menuEvents\":\""+menuData+"\"}";
        m_lPostData.Add(new AnalyticsPostData(str));
        m_lMenuData.Clear();
	}

	/// <summary>
	/// Call at the end of a day. Running reportMenuEvents first puts the menu payload ahead of the
	/// day payload in the queue, and the single send at the end carries both. Counters are not
	/// reset here; startDay does that.
	/// </summary>
	public void reportDayStatistics(int day,string pszStatus,int rank,long gameTime) {
		GameMaster gm = GameMaster.s_Instance;
		LogBook logBook = gm.GetLogBook();

		reportMenuEvents();

        string bagsData = string.Empty;
		for( int i=0;i<m_lBags.Count;i++ ) {
			AnalyticsBagData bag = m_lBags[i];
			string items = string.Empty;
	        for( int j=0;j<bag.m_aItems.Length;j++ ) {
	            // Each item becomes a quoted string of packed data, x, y, index and rotation,
	            // placed in the bag's items array.
	            items = items+string.Format("{0}\"{1}:{2}:{3}:{4}:{5}\"",j==0 ? string.Empty : ",",bag.m_aItems[j].m_ItemData,bag.m_aItems[j].m_X,bag.m_aItems[j].m_Y,bag.m_aItems[j].m_Z,bag.m_aItems[j].m_Rot);
	        }
	        bagsData = bagsData+(i==0 ? string.Empty : ",")+"{\"type\":"+bag.m_Type+",\"time\":"+bag.m_TimeInScanner+",\"upgrades\":"+bag.m_bfActiveUpgrades+",\"items\":["+items+"]}";
       	}
        // Only buckets 1 to 3 of m_anIllegalBags are reported. assessmentNumber is the number of
        // completed assessments plus one on an assessment day, and 0 otherwise.
        string str = "{\"sessionId\":\""+m_CurrentDaySessionId+"\",\"day\":"+day
        	+",\"status\":\"" + pszStatus + "\""
        	+",\"airport\":" + gm.GetCurrentAirportId()
        	+",\"replay\":" + (gm.GetWasReplay() ? 1 : 0)
        	+",\"challenge\":" + (gm.GetIsChallenge() ? 1 : 0)
        	+",\"rank\":"+rank
        	+",\"gameTime\":"+gameTime
        	+",\"passengers\":"+m_nPassengers
        	+",\"aircrafts\":"+m_nAircrafts
        	+",\"securityBreaches\":"+m_nSecurityBreaches
			+",\"nextFlight\":"+m_nNextFlight
			+",\"nextFlightNotHeld\":"+m_nNextFlightNotHeld
        	+",\"flightCrew\":"+m_nFlightCrew
        	+",\"flightCrewDelayed\":"+m_nFlightCrewDelayed
        	+",\"firstClass\":"+m_nFirstClass
        	+",\"firstClassDelayed\":"+m_nFirstClassDelayed
        	+",\"legalItemsAvailable\":"+logBook.GetNumLegalItems()+",\"illegalItemsAvailable\":"+logBook.GetNumIllegalItems()
        	+",\"legalItems\":"+m_nLegalItems
        	+",\"illegalItems\":"+m_nIllegalItems
        	+",\"illegalItemsFound\":"+m_nIllegalItemsFound
        	+",\"rareItems\":"+m_nRareItems
        	+",\"rareItemsFound\":"+m_nRareItemsFound
        	+",\"bags1Illegal\":"+m_anIllegalBags[1]
        	+",\"bags2Illegal\":"+m_anIllegalBags[2]
        	+",\"bags3Illegal\":"+m_anIllegalBags[3]
        	+",\"falseCalls\":"+m_nFalselyCalledBags
        	+",\"falseMarks\":"+m_nFalselyMarkedItems
        	+",\"upgrades\":"+m_bfUpgrades
        	+",\"airMarshalls\":"+m_nAirMarshalls
        	+",\"airMarshallsOk\":"+m_nAirMarshallsOk
        	+",\"score\":"+gm.GetScore()
        	+",\"bags\":["+bagsData+"]"
        	+",\"level\":"+gm.GetCurrentLevel()
        	+",\"totalStars\":"+m_nTotalStars
        	+",\"rating\":"+gm.GetRating()
        	+",\"challengeId\":"+(int)gm.GetCurrentSimGameDay().m_eSimChallenge
        	+",\"assessmentNumber\":"+(gm.GetCurrentSimGameDay().m_eSimChallenge == eSimChallenge.SCI_ASSESSMENT ? gm.GetAssessmentChallengesCompleted()+1 : 0)
        	+",\"isLabDay\":"+(gm.GetSimulatorMode() ? 1 : 0)
        	+",\"highLightItem\":"+gm.GetSimHighLightItemId()
        	+"}";
        m_lPostData.Add(new AnalyticsPostData(str));
        StartCoroutine(send());
	}
	
	/// <summary>
	/// Must run before the day's counters are used. It clears the bags, zeroes every counter,
	/// records the upgrade bit field and the current star total, and copies the session id for the
	/// day's reports.
	/// </summary>
	public void startDay(int bfUpgrades) {
		m_lBags.Clear();
		m_nPassengers = 0;
		m_nAircrafts = 0;
		m_nSecurityBreaches = 0;
		m_nLegalItems = 0;
		m_nIllegalItems = 0;
		m_nIllegalItemsFound = 0;
		m_nRareItems = 0;
		m_nRareItemsFound = 0;
		m_nFlightCrew = 0;
		m_nFlightCrewDelayed = 0;
		m_nFirstClass = 0;
		m_nFirstClassDelayed = 0;
		m_nNextFlight = 0;
		m_nNextFlightNotHeld = 0;
		m_nFalselyCalledBags = 0;
		m_nFalselyMarkedItems = 0;
		m_bfUpgrades = bfUpgrades;
		m_nAirMarshalls = 0;
		m_nAirMarshallsOk = 0;
		m_nTotalStars = SimMissionSelect.s_Instance.GetTotalStars();
		m_anIllegalBags[0] = 0;
		m_anIllegalBags[1] = 0;
		m_anIllegalBags[2] = 0;
		m_anIllegalBags[3] = 0;
		m_CurrentDaySessionId = m_SessionId;
	}
	
	public void passengerProcessed() {
		m_nPassengers++;
	}

	public void aircraftProcessed() {
		m_nAircrafts++;
	}

	public void securityBreach() {
		m_nSecurityBreaches++;
	}

	public void nextFlight() {
		m_nNextFlight++;
	}

	public void nextFlightNotHeld() {
		m_nNextFlightNotHeld++;
	}

	public void flightCrew() {
		m_nFlightCrew++;
	}

    public void flightCrewDelayed() {
    	m_nFlightCrewDelayed++;
    }

    public void firstClass() {
    	m_nFirstClass++;
    }

    public void firstClassDelayed() {
    	m_nFirstClassDelayed++;
    }

	public void rareItems(int nItems) {
		m_nRareItems+=nItems;
	}

	public void rareItemFound() {
		m_nRareItemsFound++;
	}

	public void illegalItems(int nItems) {
		m_nIllegalItems+=nItems;
		// nItems indexes the four-element bucket array, so it must be 0 to 3. A bag with no
		// illegal items still counts in bucket 0.
		m_anIllegalBags[nItems]++;
	}

	public void illegalItemFound() {
		m_nIllegalItemsFound++;
	}

	public void falseCall() {
		m_nFalselyCalledBags++;
	}

	public void falseMark() {
		m_nFalselyMarkedItems++;
	}

	public void legalItems(int nItems) {
		m_nLegalItems+=nItems;
	}

	/// <summary>
	/// Packs a bag and its items into AnalyticsBagData and appends it to the day's list. Nothing is
	/// sent until reportDayStatistics.
	/// </summary>
	public void addBag(Baggage Bag,int level,int type) {
		AnalyticsBagData bag = new AnalyticsBagData();

        bag.m_Type = (short)((level<<6)|(Bag.isSuspected() ? 0x20 : 0)|type);
        bag.m_aItems = new AnalyticsItemData[Bag.GetNumItems()];
        bag.m_TimeInScanner = (ushort)Bag.GetTimeInScanner();
        bag.m_bfActiveUpgrades = (ushort)Bag.GetActiveUpgrades();
        for( int i=0;i<Bag.GetNumItems();i++ ) {
            BaggageItem Item = Bag.GetItem(i);
            uint ItemData = (uint)Item.GetItemDefinition().m_Id;
            // A rare item never gets the illegal bit, even when isLegal is false.
            if( !Item.isLegal() && !Item.isRare() )
                ItemData|=0x8000;
            if( Item.isRare() )
                ItemData|=0x4000;
            if( Item.isMarked() )
                ItemData|=0x2000;
            // The tapped time is shifted into the top 16 bits, and only its low 16 bits end up
            // there.
            ItemData|=(uint)((Item.GetTappedTime()<<16)&0xffff0000);
			AnalyticsItemData item = new AnalyticsItemData();
            // The short casts truncate the local position to whole units.
            item.m_X = (short)Item.GetLocalPos().x;
            item.m_Y = (short)Item.GetLocalPos().y;
            item.m_Z = (short)i;
            item.m_Rot = (short)(Item.GetRotation()*360/(Mathf.PI*2));
            item.m_ItemData = ItemData;
            bag.m_aItems[i] = item;
        }
        m_lBags.Add(bag);
	}

	public void airMarshall() {
		m_nAirMarshalls++;
	}

	public void airMarshallOk() {
		m_nAirMarshallsOk++;
	}

	/// <summary>
	/// Only stores the press; it is reported with the next reportDayStatistics.
	/// </summary>
	public void buttonPress(int buttonId) {
		m_lMenuData.Add(new AnalyticsButtonPress((short)buttonId));
	}
}
