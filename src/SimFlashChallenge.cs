using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// One card of the flash challenge as the player handled it. Times are in seconds.
/// </summary>
public class sProcessedFlashItem {
	public int m_Type;
	public bool m_bIllegal;
	public int m_ItemId;
	public float m_fMoveInTime;
	public float m_fWaitTime;
	public float m_fStartDragTime;
	public float m_fReleaseTime;
	public float m_fMoveOutTime;

	public sProcessedFlashItem(int Type,bool bIllegal,int ItemId,float fMoveInTime,float fWaitTime,float fStartDragTime,float fReleaseTime,float fMoveOutTime) {
		m_Type=Type;
		m_bIllegal=bIllegal;
		m_ItemId=ItemId;
		m_fMoveInTime=fMoveInTime;
		m_fWaitTime=fWaitTime;
		m_fStartDragTime=fStartDragTime;
		m_fReleaseTime=fReleaseTime;
		m_fMoveOutTime=fMoveOutTime;
	}
}

/// <summary>
/// The flash challenge: keeps each card the player processed and counts the right and wrong
/// answers.
/// </summary>
public class SimFlashChallenge : MonoBehaviour {
	public static SimFlashChallenge s_Instance = null;

	// The chance that a card shows an illegal item.
	public float m_fIllegalItemProbability = 0.5f;

	private List<sProcessedFlashItem> m_lProcessedItems = new List<sProcessedFlashItem>();
	private int m_nCorrect;
	private int m_nWrong;

	private void Awake() {
		s_Instance = this;
	}

	/// <summary>
	/// Called for each card with the player's answer: true when the player called it illegal.
	/// </summary>
	public void ItemProcessed(sProcessedFlashItem item,bool bAnsweredIllegal) {
		m_lProcessedItems.Add(item);
		if( bAnsweredIllegal == item.m_bIllegal ) {
			m_nCorrect++;
		} else {
			m_nWrong++;
		}
	}

	public int GetNumProcessedItems() {
		return m_lProcessedItems.Count;
	}

	public sProcessedFlashItem GetProcessedItem(int i) {
		return m_lProcessedItems[i];
	}

	public int GetNumCorrect() {
		return m_nCorrect;
	}

	public int GetNumWrong() {
		return m_nWrong;
	}

	public float GetIllegalItemProbability() {
		return m_fIllegalItemProbability;
	}
}
