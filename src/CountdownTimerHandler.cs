/*
 * Counts a turn down each frame from the configured timeout, shown as whole seconds that turn red
 * below ten. Counting does not stop at zero; only OnTurnTimeout clears the flag and hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimerHandler : MonoBehaviour
{
    public Text TimerCounterTF;
    public GameObject TimerPanel;

    bool timerIsCounting;
    private float timeLeft;

    void Start()
    {

    }

    void Update()
    {
        if (timerIsCounting)
        {
            UpdateTimerTime();
        }
    }

    private void UpdateTimerTime()
    {
        timeLeft -= Time.deltaTime;

        //update text
        if (timeLeft > 0)
        {
            // Text is only written while time is positive, so 9.7 shows "9". Once the time goes
            // negative, the last value stays on screen.
            TimerCounterTF.text = string.Empty + Mathf.FloorToInt(timeLeft);
        }

        if (timeLeft < 10)
        {
            TimerCounterTF.color = Color.red;
        }
        else
        {
            TimerCounterTF.color = Color.white;
        }
    }

    public void StartTurnTimer()
    {
        StartCounter(GameWorkflow.Configuration.TurnTimeout);
    }

    private void StartCounter(float timeoutTime)
    {
       
        TimerPanel.SetActive(true);
        
        timeLeft = timeoutTime;
        timerIsCounting = true;
    }

    public void OnTurnTimeout()
    {
        StopTimer();
    }

    private void StopTimer()
    {
        TimerPanel.SetActive(false);
        
        timerIsCounting = false;
    }

}
