using System.ComponentModel;
using System.Threading;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Ticks once a second on the thread that created it (the UI thread), adding one to
    /// SecondsElapsed and raising its change each time.
    /// </summary>
    public class GameTimer : IGameTimer
    {
        private Timer timer;
        private SynchronizationContext context;
        private int secondsElapsed;
        private int run;
        private bool disposed;

        public event PropertyChangedEventHandler PropertyChanged;

        public GameTimer()
        {
            context = SynchronizationContext.Current;
        }

        public void Start()
        {
            if (disposed || IsEnable)
                return;
            IsEnable = true;
            int thisRun = ++run;
            timer = new Timer(state => tick(thisRun), null, 1000, 1000);
        }

        public void Stop()
        {
            IsEnable = false;
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
            disposed = true;
        }

        /// <summary>
        /// Zeroes the count without raising a change, which GameViewModel would count as a tick.
        /// </summary>
        public void Reset()
        {
            secondsElapsed = 0;
        }

        public int SecondsElapsed
        {
            get { return secondsElapsed; }
            set
            {
                secondsElapsed = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SecondsElapsed"));
            }
        }

        public bool IsEnable { get; private set; }

        private void tick(int thisRun)
        {
            SendOrPostCallback callback = state =>
            {
                // A tick queued before Stop, or by an earlier run, is dropped.
                if (IsEnable && thisRun == run)
                    SecondsElapsed += 1;
            };
            if (context != null)
                context.Post(callback, null);
            else
                callback(null);
        }
    }
}
