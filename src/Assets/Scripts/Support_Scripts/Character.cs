// Also the order of Game.characters and of the outro scenes (SceneNumbers.OutroPhileas..OutroKichirou)
public enum Character
{
    Phileas,
    Solene,
    Jessica,
    Kichirou
}
