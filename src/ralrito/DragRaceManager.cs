using UnityEngine.UI;
using UnityEngine;

namespace ralrito
{
    /// <summary>
    /// Runs the drag race flow each frame: the idle wait on the start line, the countdown, the race
    /// clock, and the finish and time-out handling.
    /// </summary>
    public class DragRaceManager : MonoBehaviour
    {
        public Core core;

        public Text CountDownDisplay, RaceTimeDisplay;

        //Starting and finish line class
        public RaceTriggerPoint Startingline, FinishLine;

        public float Racetime;

        public float idletimelimit = 3.0f;
        public float idletime;

        public static bool disableCountDownDisplay;

        /// <summary>
        /// Zero means no race has been finished yet, and the best-time check treats it that way.
        /// </summary>
        private float BestTime;

        public static bool RaceStarted;
        /// <summary>
        /// Static, so the countdown is shared with every other reader of the class and is reset to
        /// 3 after a start, after a finish, and when the race starts running.
        /// </summary>
        public static float CountDown = 3;

        void Start()
        {
        }

        //On Enable make sure the finish line is disabled
        void OnEnable()
        {
            FinishLine.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            idletimer();

            if (Racetime > 40)
            {
                core.warningmessagebox.WarningMessage("Race Over!");
                Racetime = 0;

                //Player is too slow, end the race
                RaceStarted = false;
                FinishLine.gameObject.SetActive(false);
            }
            //Count down state, start when the player enters the Starting line and remains idle for 3 seconds
            if ((idletime < 0) && Startingline.InsideTrigger && !RaceStarted)
            {
                // Racetime is reset here so that the new race starts at zero.
                Racetime = 0;

                //Display the Countdown text
                CountDownDisplay.gameObject.SetActive(true);

                //Count down
                CountDown -= Time.deltaTime;

                //Pause the Player car
                core.CarControl.PauseCar();

                // With "F0" rounding, the display shows 3, 2, 1, and the race starts once the
                // value drops below 1, about 2 seconds after the countdown begins.
                CountDownDisplay.text = CountDown.ToString("F0");

                if (CountDown < 1)
                {
                    RaceStarted = true;
                }
            }


            //Went Race has started, update the Race Time Display
            if (RaceStarted)
            {
                ////Unpause the player car 
                core.CarControl.UnpauseCar();

                // The countdown is reset every frame while racing, so the next start always counts
                // down from 3.
                CountDown = 3;

                FinishLine.gameObject.SetActive(true);
                CountDownDisplay.text = "Go!";

                RaceTimeDisplay.gameObject.SetActive(true);

                Racetime += Time.deltaTime;
                RaceTimeDisplay.text = "1/4 mile time: " + Racetime.ToString("F") + System.Environment.NewLine + "Best 1/4 mile time: " + BestTime.ToString("F");
            }
            //If player reaches the finish line,display race time
            if (FinishLine.InsideTrigger)
            {
                RaceStarted = false;
                FinishLine.gameObject.SetActive(false);
                // The flag is cleared by hand because hiding the finish line may not fire
                // OnTriggerExit, and a leftover true would end the next race as soon as it
                // started.
                FinishLine.InsideTrigger = false;

                //Displays mesage that show player's best time
                if (BestTime == 0)
                {
                    BestTime = Racetime;
                }
                else
                {
                    BestTime = Mathf.Min(Racetime, BestTime);
                }

                //Display race time 
                RaceTimeDisplay.text = "1/4 mile time: " + Racetime.ToString("F") + System.Environment.NewLine + "Best 1/4 mile time: " + BestTime.ToString("F");

                CountDown = 3;
            }

            // The flag is set by the starting line trigger on exit, and the half-second delay
            // leaves "Go!" on screen briefly before it is hidden.
            if (disableCountDownDisplay)
            {
                Invoke("DisableCountDown", 0.5f);
                disableCountDownDisplay = false;
            }
        }

        private void DisableCountDown()
        {
            CountDownDisplay.gameObject.SetActive(false);
        }

        /// <summary>
        /// idletime counts down only while the car is under 1 mph inside the start line, and any
        /// movement or leaving the line resets it to idletimelimit.
        /// </summary>
        private void idletimer()
        {
            if (Mathf.Abs(core.CarControl.SpeedMPH) < 1 && Startingline.InsideTrigger)
            {
                idletime -= Time.deltaTime;
            }
            else
            {
                idletime = idletimelimit;
            }
        }
    }
}
