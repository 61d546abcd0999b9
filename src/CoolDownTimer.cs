/*
 * Shows a countdown for a timed stage. On enable it checks the current UTC Unix time against three
 * fixed start/stop windows. If one contains it, it stores that stage number in GameManager and
 * keeps the window's end. Update then writes the remaining time to the Text each frame, and once
 * the end passes it resets the stage to 0 and stops.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoolDownTimer : MonoBehaviour
{
    private bool _timerInit = false;
    private int ExpiredTime;

    public Text timer;

    private int _startTimeStage1 = 1524862800;
    private int _stopTimeStage1 =  1524949140;

    private int _startTimeStage2 = 1525467600;
    private int _stopTimeStage2 =  1525553940;

    private int _startTimeStage3 = 1526677200;
    private int _stopTimeStage3 = 1526763540;


    void OnEnable()
    {
        UpdateTimer();
    }

    void UpdateTimer()
    {
        double curTime = GetCurTime();

        // Bounds are exclusive. Outside every window nothing is set, so the text and stage keep
        // their previous values.
        if (curTime > _startTimeStage1 && curTime < _stopTimeStage1)
        {
            GameManager.Instance.ConcursStage = 1;
            ExpiredTime = _stopTimeStage1;
            _timerInit = true;
        }
        else if (curTime > _startTimeStage2 && curTime < _stopTimeStage2)
        {
            GameManager.Instance.ConcursStage = 2;
            ExpiredTime = _stopTimeStage2;
            _timerInit = true;
        }
        else if (curTime > _startTimeStage3 && curTime < _stopTimeStage3)
        {
            GameManager.Instance.ConcursStage = 3;
            ExpiredTime = _stopTimeStage3;
            _timerInit = true;
        }

    }

    void Update()
    {
        if (_timerInit)
        {
            int t = (int)(ExpiredTime - GetCurTime());
            if (t < 0) { _timerInit = false; GameManager.Instance.ConcursStage = 0; return; }

            // Splits the remaining seconds into days, hours, minutes and seconds; for example, t =
            // 90061 gives 1, 1, 1, 1.
            int d = t / (24 * 60 * 60);
            int h = (t - d * 24 * 60 * 60) / (60 * 60);
            int m = (t - d * 24 * 60 * 60 - h * 60 * 60) / 60;
            int s = t - d * 24 * 60 * 60 - h * 60 * 60 - m * 60;

            string dtime = string.Empty;

            // Under a day only hours and minutes show, and under an hour only minutes and seconds.
            if (d > 0) dtime = string.Format("{0}д\n{1:00}:{2:00}:{3:00}", d, h, m, s);
            else if (h > 0) dtime = string.Format("{0:00}ч {1:00}м", h, m);
            else dtime = string.Format("{0:00}м {1:00}с", m, s);

            timer.text = dtime;

        }
    }

    public static double GetCurTime()
    {
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return (DateTime.UtcNow - dt).TotalSeconds;
    }
}
