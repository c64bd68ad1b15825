namespace AlleTro.Timer {
    internal class Timer {

        private TimeOutEventHandler timeOutCallback;
        private float timeOut;
        private float timePassedSinceTimerStart = 0f;
        private bool isPeriodic = false;

        internal Timer(float timeOut, TimeOutEventHandler timeOutCallback, bool isPeriodic) {
            this.timeOut = timeOut;
            this.timeOutCallback = timeOutCallback;
            this.isPeriodic = isPeriodic;
        }

        internal void UpdateTimer(float deltaTime) {

            // A one-shot timer stops here for good once its time is reached. A periodic one goes on,
            // firing once a frame until it has caught up after a long frame.
            if (TimerOutOfDate && !isPeriodic) return;

            timePassedSinceTimerStart += deltaTime;
            if (timePassedSinceTimerStart >= timeOut) {
                onTimeOut();
            }
        }
        
        internal bool TimerOutOfDate {
            get {
                return timePassedSinceTimerStart >= timeOut;
            }
        }

        private void onTimeOut() {
            timeOutCallback();

            // Subtracting keeps the overshoot, so timeOut 1 with 1.3 accumulated leaves 0.3 toward
            // the next period.
            if (isPeriodic) timePassedSinceTimerStart -= timeOut;
        }
    }
}
