/*
 * Restarts its timer from zero on each game-start message and stops it on game over, which leaves
 * CurrentTime at the time elapsed since the start.
 */
using Prime31.MessageKit;

public class GamePlayTimer : Timer
{
    void Awake()
    {
        MessageKit.addObserver(MessageTypes.OnGameStart, OnGameStart);
        MessageKit.addObserver(MessageTypes.OnGameOver, OnGameOver);
    }

    void OnDestroy()
    {
        MessageKit.removeObserver(MessageTypes.OnGameStart, OnGameStart);
        MessageKit.removeObserver(MessageTypes.OnGameOver, OnGameOver);
    }
    
    void OnGameStart()
    {
        InitializeTimer();
    }

    void OnGameOver()
    {
        StopTimer();
    }

    public override void InitializeTimer()
    {
        StartTimer();
    }
}
