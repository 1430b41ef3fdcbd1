/*
 * Holds a fixed table of nine airport records and loads their sprites on demand. Each record has
 * an id, a display name, a music track name, a flag, a set of id lists and twelve sprite resource
 * names. Airport.Initialize walks s_aAirports and loads each name from the Resources folder under
 * "Sprites/". The sprite fields stay null until Initialize has run. The table is static, so every
 * reader of s_aAirports sees the same records and the sprites loaded into them.
 */
using UnityEngine;

/// <summary>
/// One airport of the table: its names, counts and item ids, and the sprites that Airport.Initialize
/// loads by the stored names.
/// </summary>
public class sAirport {
	/// <summary>
	/// Equals the entry's index in Airport.s_aAirports for every entry in the table, from 0 to 8.
	/// </summary>
	public int m_Id;
	public string m_Name;
	public string m_MusicTrack;
	// False for the first Honolulu entry, North Pole and the R&D Lab.
	public bool m_bFlag;
	/// <summary>
	/// Holds four counts, and in every entry with four rows m_anIds[k] equals m_aIds[k].Length. For
	/// example, Chicago has {5,4,6,4} with rows of five, four, six and four ids.
	/// </summary>
	public int[] m_anIds;
	/// <summary>
	/// Entry 0 has a single row, so its zero counts for positions 1 to 3 stand for rows that do not
	/// exist, and reading m_aIds[1] there is out of range. North Pole and the R&amp;D Lab keep four
	/// rows and use empty arrays for their zero counts instead.
	/// </summary>
	public int[][] m_aIds;
	/// <summary>
	/// The name fields are resource paths relative to "Sprites/", and Initialize prepends that
	/// prefix.
	/// </summary>
	public string m_AirPortName;
	public string m_Bg1Name;
	public string m_Bg1TopName;
	public string m_GangwayName;
	public string m_WallName;
	public string m_WallRightName;
	public string m_WallBottomName;
	public string m_DayBackdropName;
	public string m_BackdropBottomName;
	public string m_MenuAgentsName;
	public string m_NightBackdropName;
	public string m_NightBackdropBottomName;
	/// <summary>
	/// Filled by Airport.Initialize from the matching name field. It stays null before that, when
	/// the name is null, or when no Sprite exists at that path.
	/// </summary>
	public Sprite m_hAirPort;
	public Sprite m_hBg1;
	public Sprite m_hBg1Top;
	public Sprite m_hGangway;
	public Sprite m_hWall;
	public Sprite m_hWallRight;
	public Sprite m_hWallBottom;
	public Sprite m_hDayBackdrop;
	public Sprite m_hBackdropBottom;
	public Sprite m_hMenuAgents;
	public Sprite m_hNightBackdrop;
	public Sprite m_hNightBackdropBottom;

	/// <summary>
	/// Assigns each argument to its field with no checks, and arrays are kept by reference. The
	/// sprite fields are left null here and are set only by Airport.Initialize.
	/// </summary>
	public sAirport(int Id,string Name,string MusicTrack,bool bFlag,int[] anIds,int[][] aIds,
				string AirPortName,string Bg1Name,string Bg1TopName,string GangwayName,string WallName,string WallRightName,string WallBottomName,
				string DayBackdropName,string BackdropBottomName,string MenuAgentsName,string NightBackdropName,string NightBackdropBottomName) {
		m_Id=Id;
		m_Name=Name;
		m_MusicTrack=MusicTrack;
		m_bFlag=bFlag;
		m_anIds=anIds;
		m_aIds=aIds;
		m_AirPortName=AirPortName;
		m_Bg1Name=Bg1Name;
		m_Bg1TopName=Bg1TopName;
		m_GangwayName=GangwayName;
		m_WallName=WallName;
		m_WallRightName=WallRightName;
		m_WallBottomName=WallBottomName;
		m_DayBackdropName=DayBackdropName;
		m_BackdropBottomName=BackdropBottomName;
		m_MenuAgentsName=MenuAgentsName;
		m_NightBackdropName=NightBackdropName;
		m_NightBackdropBottomName=NightBackdropBottomName;
	}
}

public class Airport {
	/// <summary>
	/// Entries 0 and 1 carry the same name, track and sprite names and differ only in the flag and
	/// the id lists. The R&amp;D Lab entry uses numbered file names under its own lab folder and
	/// passes null for its last five names.
	/// </summary>
	public static sAirport[] s_aAirports = {
		new sAirport(0,"Honolulu","hawaii_theme2",			false,	new int[]{4,0,0,0},	new int[][]{new int[]{0,1,2,3}}, "honolulu/airport1","honolulu/background_backdrop1_1","honolulu/background_backdrop1_1a","honolulu/background_backdrop1_2","honolulu/background_backdrop1_4","honolulu/background_Backdrop1_wall","honolulu/background_backdrop1_3", "honolulu/menu_daybackdrop1","honolulu/menu_daybackdrop1a","honolulu/menu_intro_illustration1","honolulu/menu_nightbackdrop1","honolulu/menu_nightbackdrop1a"),
		new sAirport(1,"Honolulu",			"hawaii_theme2",	true,	new int[]{6,4,5,4},	new int[][]{new int[]{0,1,2,3,5,4},new int[]{0,1,2,3},new int[]{0,1,2,3,4},new int[]{0,1,2,3}}, "honolulu/airport1","honolulu/background_backdrop1_1","honolulu/background_backdrop1_1a","honolulu/background_backdrop1_2","honolulu/background_backdrop1_4","honolulu/background_Backdrop1_wall","honolulu/background_backdrop1_3", "honolulu/menu_daybackdrop1","honolulu/menu_daybackdrop1a","honolulu/menu_intro_illustration1","honolulu/menu_nightbackdrop1","honolulu/menu_nightbackdrop1a"),
		new sAirport(2,"Las Vegas",			"Vegas_theme",		true,	new int[]{5,5,5,4},	new int[][]{new int[]{0,1,2,3,6},new int[]{0,1,2,3,4},new int[]{0,1,2,3,4},new int[]{0,1,2,3}}, "lasvegas/airport2","lasvegas/background_backdrop2_1","lasvegas/background_backdrop2_1a","lasvegas/background_backdrop2_2","lasvegas/background_backdrop2_4","lasvegas/background_Backdrop2_wall","lasvegas/background_backdrop2_3", "lasvegas/menu_daybackdrop2","lasvegas/menu_daybackdrop2a","lasvegas/menu_intro_illustration2","lasvegas/menu_nightbackdrop2","lasvegas/menu_nightbackdrop2a"),
		new sAirport(3,"Chicago",			"Chigago_theme",	true,	new int[]{5,4,6,4},	new int[][]{new int[]{0,1,2,3,7},new int[]{0,1,2,3},new int[]{0,1,2,3,4,5},new int[]{0,1,2,3}}, "chicago/airport3","chicago/background_backdrop3_1","chicago/background_backdrop3_1a","chicago/background_backdrop3_2","chicago/background_backdrop3_4","chicago/background_Backdrop3_wall","chicago/background_backdrop3_3", "chicago/menu_daybackdrop3","chicago/menu_daybackdrop3a","chicago/menu_intro_illustration3","chicago/menu_nightbackdrop3","chicago/menu_nightbackdrop3a"),
		new sAirport(4,"Aspen",				"aspen2",			true,	new int[]{6,4,5,4},	new int[][]{new int[]{0,1,2,3,10,11},new int[]{0,1,2,3},new int[]{0,1,2,3,4},new int[]{0,1,2,3}}, "aspen/airport4","aspen/background_backdrop4_1","aspen/background_backdrop4_1a","aspen/background_backdrop4_2","aspen/background_backdrop4_4","aspen/background_Backdrop4_wall","aspen/background_backdrop4_3", "aspen/menu_daybackdrop4","aspen/menu_daybackdrop4a","aspen/menu_intro_illustration4","aspen/menu_nightbackdrop4","aspen/menu_nightbackdrop4a"),
		new sAirport(5,"London",			"london music2",	true,	new int[]{4,5,6,4}, new int[][]{new int[]{0,1,2,3},new int[]{0,1,2,3,5},new int[]{0,1,2,3,4,6},new int[]{0,1,2,3}}, "london/airport5","london/background_backdrop5_1","london/background_backdrop5_1a","london/background_backdrop5_2","london/background_backdrop5_4","london/background_Backdrop5_wall","london/background_backdrop5_3", "london/menu_daybackdrop5","london/menu_daybackdrop5a","london/menu_intro_illustration5","london/menu_nightbackdrop5","london/menu_nightbackdrop5a"),
		new sAirport(6,"North Pole",		"ChristmasScanner", false,	new int[]{1,0,1,0}, new int[][]{new int[]{12},new int[]{},new int[]{7},new int[]{}}, "northpole/airport6","northpole/background_backdrop6_1","northpole/background_backdrop6_1a","northpole/background_backdrop6_2","northpole/background_backdrop6_4","northpole/background_Backdrop6_wall","northpole/background_backdrop6_3", "northpole/menu_daybackdrop6","northpole/menu_daybackdrop6a","northpole/menu_intro_illustration6","northpole/menu_nightbackdrop6","northpole/menu_nightbackdrop6a"),
		new sAirport(7,"Moon Base",			"moon",				true,	new int[]{4,4,7,4}, new int[][]{new int[]{0,1,2,3},new int[]{0,1,2,3},new int[]{0,1,2,3,4,8,9},new int[]{0,1,2,3}}, "moonbase/airport7","moonbase/background_backdrop7_1","moonbase/background_backdrop7_1a","moonbase/background_backdrop7_2","moonbase/background_backdrop7_4","moonbase/background_Backdrop7_wall","moonbase/background_backdrop7_3", "moonbase/menu_daybackdrop7","moonbase/menu_daybackdrop7a","moonbase/menu_intro_illustration7","moonbase/menu_nightbackdrop7","moonbase/menu_nightbackdrop7a"),
		new sAirport(8,"R&D Lab",			"Scanner Simple",	false,	new int[]{4,4,4,0}, new int[][]{new int[]{13,14,15,16},new int[]{6,7,8,9},new int[]{10,11,12,13},new int[]{}}, "lab/airport2","lab/background_backdrop2_1","lab/background_backdrop2_1a","lab/background_backdrop2_2","lab/background_backdrop2_4","lab/background_Backdrop2_wall","lab/background_backdrop2_3", null, null, null, null, null)
	};

	/// <summary>
	/// Loads the sprites of every entry by prefixing "Sprites/" to the stored names. Nothing guards
	/// against a second call, which loads again and overwrites the fields.
	/// </summary>
	public static void Initialize() {
		for( int i=0;i<s_aAirports.Length;i++ ) {
			// Resources.Load with typeof(Sprite) plus the as cast leaves the field null, rather
			// than throwing, when no matching asset is found.
			s_aAirports[i].m_hAirPort = Resources.Load("Sprites/"+s_aAirports[i].m_AirPortName,typeof(Sprite)) as Sprite;
			s_aAirports[i].m_hBg1 = Resources.Load("Sprites/"+s_aAirports[i].m_Bg1Name,typeof(Sprite)) as Sprite;
			s_aAirports[i].m_hBg1Top = Resources.Load("Sprites/"+s_aAirports[i].m_Bg1TopName,typeof(Sprite)) as Sprite;
			s_aAirports[i].m_hGangway = Resources.Load("Sprites/"+s_aAirports[i].m_GangwayName,typeof(Sprite)) as Sprite;
			s_aAirports[i].m_hWall = Resources.Load("Sprites/"+s_aAirports[i].m_WallName,typeof(Sprite)) as Sprite;
			s_aAirports[i].m_hWallRight = Resources.Load("Sprites/"+s_aAirports[i].m_WallRightName,typeof(Sprite)) as Sprite;

			// The seven names up to here are loaded without a null check, because every entry in
			// the table supplies them.
			s_aAirports[i].m_hWallBottom = Resources.Load("Sprites/"+s_aAirports[i].m_WallBottomName,typeof(Sprite)) as Sprite;
			// The five names from here on are checked for null because the R&D Lab entry passes
			// null for them, so its matching sprite fields keep their default null.
			if( s_aAirports[i].m_DayBackdropName != null ) {
				s_aAirports[i].m_hDayBackdrop = Resources.Load("Sprites/"+s_aAirports[i].m_DayBackdropName,typeof(Sprite)) as Sprite;
			}
			if( s_aAirports[i].m_BackdropBottomName != null ) {
				s_aAirports[i].m_hBackdropBottom = Resources.Load("Sprites/"+s_aAirports[i].m_BackdropBottomName,typeof(Sprite)) as Sprite;
			}
			if( s_aAirports[i].m_MenuAgentsName != null ) {
				s_aAirports[i].m_hMenuAgents = Resources.Load("Sprites/"+s_aAirports[i].m_MenuAgentsName,typeof(Sprite)) as Sprite;
			}
			if( s_aAirports[i].m_NightBackdropName != null ) {
				s_aAirports[i].m_hNightBackdrop = Resources.Load("Sprites/"+s_aAirports[i].m_NightBackdropName,typeof(Sprite)) as Sprite;
			}
			if( s_aAirports[i].m_NightBackdropBottomName != null ) {
				s_aAirports[i].m_hNightBackdropBottom = Resources.Load("Sprites/"+s_aAirports[i].m_NightBackdropBottomName,typeof(Sprite)) as Sprite;
			}
		}
	}
}
