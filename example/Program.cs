// Does the engine's part for one scene holding GameMaster, then plays one day as the game's other
// scripts would, and prints the idToken that Settings holds at the end.
using System;
using UnityEngine;

new GameObject("GameMaster").AddComponent<GameMaster>();
Engine.RunUntilIdle();

Analytics analytics = Analytics.getInstance();
analytics.startDay(0);
analytics.passengerProcessed();
analytics.aircraftProcessed();
analytics.legalItems(1);
analytics.illegalItems(1);
analytics.illegalItemFound();
analytics.addBag(new Baggage(true,new BaggageItem[]{
	new BaggageItem(new sItemDef(5),true,false,false,0,new Vector3(12,-8,0),0),
	new BaggageItem(new sItemDef(7),false,false,true,2,new Vector3(-30,15,0),Mathf.PI/2)
},35,0),1,3);
analytics.buttonPress(4);
analytics.reportDayStatistics(0,"passed",1,90000);
Engine.RunUntilIdle();

SimFlashChallenge.s_Instance.ItemProcessed(new sProcessedFlashItem(1,true,7,0.3f,0.5f,0.9f,1.4f,1.8f),true);
SimFlashChallenge.s_Instance.ItemProcessed(new sProcessedFlashItem(2,false,5,2.1f,2.3f,2.6f,3.0f,3.4f),true);
analytics.reportFlashChallenge();
Engine.RunUntilIdle();
Console.WriteLine("idToken: "+Settings.s_Instance.GetIdToken());
