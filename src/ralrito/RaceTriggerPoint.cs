/*
 * Tracks whether the car held in Core.TempCarInst overlaps this trigger, which DragRaceManager
 * reads; on a starting line it also shows a prompt on entry and, on exit, asks DragRaceManager to
 * hide its countdown.
 */
using UnityEngine;

namespace ralrito
{
    public class RaceTriggerPoint : MonoBehaviour
    {
        public WarningMessagebox warningMessageBox;

        public bool isStartingLine;
        public bool InsideTrigger;

        private void OnTriggerEnter(Collider playerCar)
        {
            if (playerCar.attachedRigidbody.gameObject == Core.TempCarInst)
            {
                if (isStartingLine && !DragRaceManager.RaceStarted)
                {
                    //Give player instructions, start by applying brake
                    warningMessageBox.GreenMessage("You are at the starting line,stop your car to start race!", 4.0f);
                }
            }
        }
        private void OnTriggerStay(Collider playerCar)
        {
            if (playerCar.attachedRigidbody.gameObject == Core.TempCarInst)
            {
                // Set on every physics step of overlap, and cleared only on exit or by
                // DragRaceManager after a finish.
                InsideTrigger = true;
            }
        }

        private void OnTriggerExit(Collider playerCar)
        {
            if (playerCar.attachedRigidbody.gameObject == Core.TempCarInst)
            {
                InsideTrigger = false;
                if (isStartingLine)
                {
                    // DragRaceManager consumes this flag and hides the countdown half a second
                    // later.
                    DragRaceManager.disableCountDownDisplay = true;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
