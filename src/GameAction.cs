/// <summary>
/// An empty class whose only member is a parameterless constructor, so it holds no state.
/// </summary>
public class GameAction
{
    public GameAction()
    {
    }
}
