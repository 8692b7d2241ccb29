/*
 * Wraps an IEnumerator so it can be started, paused, unpaused and stopped, and reports the end of
 * each run through onFinish. Start hands a run-numbered outer wrapper to
 * Handler.Instance.StartCoroutine. That wrapper steps an inner one, which waits while paused,
 * expands any yielded AbsCustomCoroutine into its own enumerator and passes other values through.
 * The runs counter marks the newest run, so an older wrapper that resumes after Stop and Start
 * quits without touching running.
 */
using System.Collections;
using jalriNor.Unity;

namespace jalriNor.Async
{
    public class CoroutineTask
    {
        /// <summary>
        /// manual is true when Stop ended the run or a newer run replaced it, and false when the
        /// coroutine ran to its end.
        /// </summary>
        public delegate void OnFinish(bool manual);
        public event OnFinish onFinish;

        private IEnumerator coroutine;
        private bool running;
        private bool paused;
        private bool stopped;
        private int runs;

        public bool Running
        {
            get
            {
                return running;
            }
        }

        public bool Paused
        {
            get { return paused; }
        }

        public void Pause()
        {
            paused = true;
        }

        public void Unpause()
        {
            paused = false;
        }

        public CoroutineTask(IEnumerator coroutine, bool autoStart = true)
        {
            this.coroutine = coroutine;

            if (autoStart)
            {
                Start();
            }
        }

        public void Start()
        {
            // Calling Start while running does nothing. The same enumerator is reused, so a
            // restart continues where it left off; the wrapper of a stopped run ends at its next
            // resume.
            if (!running)
            {
                running = true;
                stopped = false;
                Handler.Instance.StartCoroutine(CoroutineWrapper(++runs));
            }
        }

        public void Stop()
        {
            stopped = true;
            running = false;
        }

        private IEnumerator CoroutineWrapper(int run)
        {
            // This first step yields nothing, so the coroutine starts no earlier than the next
            // resume. A Stop before then ends the run without stepping it.
            yield return null;

            IEnumerator wrapper = CoroutineWrapper(coroutine);
            while (running && run == runs && wrapper.MoveNext())
            {
                yield return wrapper.Current;
            }

            // Only the newest run clears running, so a stale wrapper finishing late cannot mark a
            // restarted task as stopped.
            if (run == runs)
                running = false;

            if (onFinish != null)
            {
                onFinish(stopped || run != runs);
            }
        }

        private IEnumerator CoroutineWrapper(IEnumerator wrapper)
        {
            if (wrapper != null)
            {
                // While paused, MoveNext is not called, so the wrapped coroutine keeps its place
                // and this yields null on each resume.
                while (paused || wrapper.MoveNext())
                {
                    if (paused)
                    {
                        yield return null;
                    }
                    else
                    {
                        var current = wrapper.Current;
                        if (current is AbsCustomCoroutine)
                        {
                            IEnumerator customCoroutine = ((AbsCustomCoroutine)current).CoroutineMethod();
                            IEnumerator customWrapper = CoroutineWrapper(customCoroutine);
                            while (customWrapper.MoveNext())
                            {
                                yield return customWrapper.Current;
                            }
                        }
                        else
                        {
                            yield return current;
                        }
                    }
                }
            }
            else
            {
                yield return null;
            }
        }
    }
}
