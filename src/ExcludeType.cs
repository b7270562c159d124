/// <summary>
/// Buildings, actions and pieces a game variant or campaign mission leaves out.
/// </summary>
public enum ExcludeType
{
    Emissary,
    Accept,
    Exmiter,
    Extractor,
    Minerals,
    ResearchStation,
    ResearchStationOnNebula,
    ResearchStationOnPlanet,
    SpaceStation,
    Teleport,
    TradeStation
}
