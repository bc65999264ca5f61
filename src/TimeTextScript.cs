/*
 * Shows a saved play time as HH:MM:SS in a UI Text once, on Awake, adding the time since
 * SaveData.startTime when currentTime is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeTextScript : MonoBehaviour
{
    public bool currentTime;

    private void Awake()
    {
        long time;
        if (currentTime)
        {
            time = (long)(SaveData.getInstance().gameTime + Time.time - SaveData.startTime);
        }
        else
        {
            time = (long)(SaveData.getInstance().gameTime);
        }
        // e.g. 3725 seconds gives 5 seconds, then 62 total minutes, which split into 2 minutes and
        // 1 hour: "01:02:05".
        int seconds = (int)(time % 60);
        time = (time - seconds) / 60;
        int minutes = (int)(time % 60);
        int hours = (int)((time - minutes) / 60);
        GetComponent<Text>().text = (hours < 10 ? "0" : string.Empty) + hours + ":" + (minutes < 10 ? "0" : string.Empty) + minutes + ":" + (seconds < 10 ? "0" : string.Empty) + seconds;
    }
}
