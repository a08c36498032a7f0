/// <summary>
/// The pages of the book, each with its own image target.
/// </summary>
public enum TargetType
{
    CarWorld,
    ChangeableWeather,
    ExploringTheMoon,
    MysteryRobot,
    SpaceTravel,
    Volcano
}
