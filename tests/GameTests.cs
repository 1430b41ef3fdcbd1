using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	[Fact]
	public void AirportTableLoadsEverySpriteItNames() {
		Airport.Initialize();
		foreach( sAirport airport in Airport.s_aAirports ) {
			Assert.All(new Sprite[]{ airport.m_hAirPort, airport.m_hBg1, airport.m_hBg1Top, airport.m_hGangway, airport.m_hWall, airport.m_hWallRight, airport.m_hWallBottom }, Assert.NotNull);
			Sprite[] aMenuSprites = { airport.m_hDayBackdrop, airport.m_hBackdropBottom, airport.m_hMenuAgents, airport.m_hNightBackdrop, airport.m_hNightBackdropBottom };
			if( airport.m_Name == "R&D Lab" ) {
				Assert.All(aMenuSprites, Assert.Null);
			} else {
				Assert.All(aMenuSprites, Assert.NotNull);
			}
		}
	}
}
