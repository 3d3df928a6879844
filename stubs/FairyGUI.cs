// Stand-in for FairyGUI's Timers: callbacks after seconds of the host's frames.
using UnityEngine;

namespace FairyGUI
{
    public delegate void TimerCallback(object param);

    public class Timers
    {
        public static Timers inst = new Timers();

        // Calls callback every interval seconds, repeat times (0: without end).
        public void Add(float interval, int repeat, TimerCallback callback)
        {
            float elapsed = 0;
            int calls = 0;
            Host.tickers.Add(seconds =>
            {
                elapsed += seconds;
                if (elapsed < interval)
                {
                    return true;
                }
                elapsed -= interval;
                callback(null);
                return repeat == 0 || ++calls < repeat;
            });
        }
    }
}
