/*
 * Keeps a lives count capped at five that refills one heart every maxTime seconds, both while the
 * scene runs and for the time spent away. Start loads the count from PlayerPrefs, then InitTimer
 * compares the current time with the saved exit time to add hearts earned offline and restore the
 * countdown. Update then ticks the countdown with unscaled time and refreshes the label. UpdateUI
 * writes HEARTS, while SaveTimers, called from other classes, stores the remaining seconds and
 * exit time that the next InitTimer reads.
 */
using UnityEngine;
using System;


using UnityEngine.UI;

public class Hearts_Manager : MonoBehaviour

{



    [Header(" Debug ")]

    public bool debug;



    [Header(" Global Values ")]

    public static int heartsCounter;





    [Header(" UI Stuff ")]

public Text timerText;

    public Text heartsCounterText;

public TimeSpan timer;



const string FMT = "O";



    public DateTime now;

    [Header(" New Timer Settings ")]

    DateTime exitDateTime;

    DateTime backDateTime;

    double secondsElapsed;

    [Header(" No More Lives Panel ")]

    public GameObject noMoreLivesPanel;

    [Header(" Timer Settings ")]

    public int maxTime = 10;

    public void OpenNoMoreLivesPanel()
    {
        noMoreLivesPanel.SetActive(true);
    }

    void Start()

    {

        // Any stored value other than 28 counts as a fresh install, which writes the marker and
        // starts with the full five hearts.
        if (PlayerPrefs.GetInt("FIRSTGAME") != 28)

        {

            PlayerPrefs.SetInt("FIRSTGAME", 28);

            heartsCounter = 5;



        }

        else

        {

            heartsCounter = PlayerPrefs.GetInt("HEARTS");

            if (heartsCounter > 5)

            {

                heartsCounter = 5;

            }

        }



if (debug)

{



    heartsCounter = 5;



}



// Shows and saves the loaded count before InitTimer adds offline hearts.
UpdateUI();

        InitTimer();



        // The InitTimer branch for less than one full interval adds a heart without clamping, so
        // the count is capped again here.
        if (heartsCounter > 5)

        {

            heartsCounter = 5;

            UpdateUI();

        }



    }



    void InitTimer()

    {

        backDateTime = System.DateTime.Now;

        // With nothing saved, LoadExitTime returns "0", which FromBinary turns into
        // DateTime.MinValue, so the elapsed time is huge and the full five hearts are granted.
        exitDateTime = System.DateTime.FromBinary(Convert.ToInt64(LoadExitTime()));



        System.TimeSpan difference = backDateTime.Subtract(exitDateTime);

        secondsElapsed = difference.TotalSeconds;

        // The countdown left when SaveTimers last ran, or 0 if it never ran.
        int savedSeconds = PlayerPrefs.GetInt("HEARTSSECONDS");



        // Whole hearts earned offline, at most the 5 of the cap, counted before the cast since the
        // seconds from the earliest DateTime pass the int range. Example: maxTime 10 and 35 s away
        // gives 3 hearts, with 5 s left over.
        int heartsToAdd = (int)Math.Min(secondsElapsed / maxTime, 5);

        if (heartsToAdd > 0)

        {

            heartsCounter += heartsToAdd;

            if (heartsCounter > 5)

            {

                heartsCounter = 5;

            }



            this.UpdateUI();

            // Example: maxTime 10, savedSeconds 8 and 35 s away leaves 5 extra seconds and a
            // countdown of 3; a negative result makes UpdateTimer grant a heart on the first
            // frame.
            int extraSeconds = (int)(secondsElapsed % maxTime);

            savedSeconds -= extraSeconds;

            if (savedSeconds > maxTime)

            {

                savedSeconds = maxTime;

            }



            timer = TimeSpan.FromSeconds(savedSeconds);



            this.UpdateTimerText();



        }

        else

        {

            // Example with maxTime 10 and savedSeconds 8: 3 s away leaves 5 s; 9 s away gives -1,
            // so one heart is added and the 1 s overshoot becomes the new countdown.
            int secondsLeft = savedSeconds - (int)secondsElapsed;

            if (secondsLeft < 0)

            {

                heartsCounter++;

                UpdateUI();

                secondsLeft = -secondsLeft;

                if (secondsLeft > maxTime)

                {

                    secondsLeft = maxTime;

                }



                timer = TimeSpan.FromSeconds(secondsLeft);

            }

            else

            {

                if (secondsLeft > maxTime)

                {

                    secondsLeft = maxTime;

                }



                timer = TimeSpan.FromSeconds(secondsLeft);

            }



        }



    }



    public void SaveExitTime()

    {

        exitDateTime = System.DateTime.Now;

        // Kept as the ToBinary long written as a string, since PlayerPrefs has no long type.
        PlayerPrefs.SetString("EXITDATETIME", exitDateTime.ToBinary().ToString());



    }



    public string LoadExitTime()

    {

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("EXITDATETIME")))

        {

            return PlayerPrefs.GetString("EXITDATETIME");

        }



        return "0";

    }



    public void UpdateUI()

    {

        heartsCounterText.text = heartsCounter.ToString();

        PlayerPrefs.SetInt("HEARTS", heartsCounter);

    }



    private void UpdateTimerText()

    {

        if (heartsCounter >= 5)

        {

            timerText.text = "FULL";

        }

        else

        {

            // Only the Minutes and Seconds parts are shown, so 65 s reads "01:05".
            timerText.text = string.Format("{0:D2}:{1:D2}", timer.Minutes,

            timer.Seconds);

        }

    }



    private void UpdateTimer()

    {

        now = now.AddSeconds(Time.unscaledDeltaTime);



        if (heartsCounter < 5)

        {

            // Unscaled time keeps the refill running when Time.timeScale changes.
            timer = timer.Subtract(TimeSpan.FromSeconds(Time.unscaledDeltaTime));



            if (timer.TotalSeconds <= 0)

            {

                heartsCounter++;

                UpdateUI();

                // Restarts a full interval; any overshoot below zero is dropped.
                timer = TimeSpan.FromSeconds(this.maxTime);

            }

        }

    }



    public void SaveTimers()

    {

        // Truncated to whole seconds; InitTimer later subtracts the time away from this value.
        PlayerPrefs.SetInt("HEARTSSECONDS", (int)timer.TotalSeconds);

        SaveExitTime();

    }



    private void Update()

    {

        UpdateTimer();

        UpdateTimerText();

    }

}
