/// <summary>
/// Resource kinds Emissary, SpaceStation and ResearchStation, numbered 0 to 2.
/// </summary>
public enum ResourcesType
{
    Emissary,
    SpaceStation,
    ResearchStation
}
