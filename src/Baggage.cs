using UnityEngine;

/// <summary>
/// The definition of one item that a bag can hold.
/// </summary>
public class sItemDef {
	public int m_Id;

	public sItemDef(int Id) {
		m_Id=Id;
	}
}

/// <summary>
/// One item in a bag: what it is, how the player treated it and where it lies.
/// </summary>
public class BaggageItem {
	private sItemDef m_ItemDefinition;
	private bool m_bLegal;
	private bool m_bRare;
	private bool m_bMarked;
	private int m_TappedTime;
	private Vector3 m_LocalPos;
	private float m_fRotation;

	public BaggageItem(sItemDef ItemDefinition,bool bLegal,bool bRare,bool bMarked,int TappedTime,Vector3 LocalPos,float fRotation) {
		m_ItemDefinition=ItemDefinition;
		m_bLegal=bLegal;
		m_bRare=bRare;
		m_bMarked=bMarked;
		m_TappedTime=TappedTime;
		m_LocalPos=LocalPos;
		m_fRotation=fRotation;
	}

	public sItemDef GetItemDefinition() {
		return m_ItemDefinition;
	}

	public bool isLegal() {
		return m_bLegal;
	}

	public bool isRare() {
		return m_bRare;
	}

	public bool isMarked() {
		return m_bMarked;
	}

	public int GetTappedTime() {
		return m_TappedTime;
	}

	public Vector3 GetLocalPos() {
		return m_LocalPos;
	}

	/// <summary>
	/// The rotation in radians.
	/// </summary>
	public float GetRotation() {
		return m_fRotation;
	}
}

/// <summary>
/// One bag in the scanner: its items, whether the player called it suspect, its time in the
/// scanner and the upgrades that were active.
/// </summary>
public class Baggage {
	private bool m_bSuspected;
	private BaggageItem[] m_aItems;
	private int m_TimeInScanner;
	private int m_bfActiveUpgrades;

	public Baggage(bool bSuspected,BaggageItem[] aItems,int TimeInScanner,int bfActiveUpgrades) {
		m_bSuspected=bSuspected;
		m_aItems=aItems;
		m_TimeInScanner=TimeInScanner;
		m_bfActiveUpgrades=bfActiveUpgrades;
	}

	public bool isSuspected() {
		return m_bSuspected;
	}

	public int GetNumItems() {
		return m_aItems.Length;
	}

	public BaggageItem GetItem(int i) {
		return m_aItems[i];
	}

	public int GetTimeInScanner() {
		return m_TimeInScanner;
	}

	public int GetActiveUpgrades() {
		return m_bfActiveUpgrades;
	}
}
