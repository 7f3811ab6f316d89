/// <summary>
/// Names the fixture prefabs, each loaded from Resources under Fixtures/ by its member name.
/// </summary>
public enum ObjectsFixture
{
    Movinghead1,
    Scan1,
    Panel1,
    PanelZ1,
    MovingPanel1,
    LEDRound1,
    Ribalta1,
    LEDRect1,
    LEDRound2,
    LEDRect2,
    Brut1
}
