// In-game scene = SceneNumbers.inGameStart + (int)location
public enum Location
{
    USA,
    Japan,
    UK,
    France
}
