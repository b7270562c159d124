/// <summary>
/// Who plays a seat: None is a human, the rest name the AI behaviour. Saved by name.
/// </summary>
public enum AiType
{
    None,
    Easy,
    Medium,
    Hard,
    ExmitterOverUserSimple,
    AlwaysCloseScoringArea,
    OverExpansive,
    CloseOrExmitter,
    Tutorial0,
    Tutorial1,
    TutorialDummy
}
