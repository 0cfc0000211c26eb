/// <summary>
/// Keys of the achievement data. The object-type keys carry the names of
/// FallingObject.FallingObjectType and the tag key the object tag itself, so a capture maps to its
/// key by name.
/// </summary>
public enum AchievementKeys
{
    SerialKiller,
    Zoo,
    SkinUsed,
    DaysPlayed,
    InanimateObject,
    People,
    Car,
    Building,
    Animal,
    PEOPLE_COP,
}
