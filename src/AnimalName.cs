/// <summary>
/// The animals of the result screen, one per prefab (Prefabs/Animal/&lt;name&gt;); None picks a random unused one.
/// </summary>
public enum AnimalName
{
    None,
    Cat,
    Cow,
    Hippo,
    Monkey,
    Pig,
}
