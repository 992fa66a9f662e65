/*
 * Sends periodic heartbeats through the shared TCPSingleton on a background thread and records
 * when replies arrive. The constructor stamps LastHeartBeat with the current time and subscribes
 * to the connection's received and stop events. Received beats refresh the timestamp, and a stop
 * is relayed to this object's own HeartStop subscribers. Start launches the sending loop, and
 * Abort unsubscribes from the connection and ends the thread.
 */
using System;
using System.Threading;

namespace MatchTrader.Frame.Core
{
    public class Heartbeat
    {
        private GlobalSingleton globalSingleTon;
        public  bool IsBeating { get; set; }

        private Thread th;

        /// <summary>
        /// This backing delegate lies behind the custom HeartStop accessors, and
        /// TCPSingleton_HeartStop invokes it.
        /// </summary>
        private HeartStopHandler mHeartStop;
        private int sleepSecond;

        public event HeartStopHandler HeartStop
        {
            add { mHeartStop += value; }
            remove { mHeartStop -= value; }
        }

        public Heartbeat(int sleepSecond)
        {
            this.IsBeating = true;
            this.sleepSecond = sleepSecond;

            this.globalSingleTon = GlobalSingleton.CreateInstance();
            this.globalSingleTon.LastHeartBeat = System.DateTime.Now;

            // Handlers are attached to the shared TCPSingleton in the constructor, once per
            // instance, not in Start, and removed again by Abort.
            this.globalSingleTon.TCPSingleton.HeartBeatRecv += new HeartBeartRecvHandler(TCPSingleton_HeartBeatRecv);
            this.globalSingleTon.TCPSingleton.HeartStop += new HeartStopHandler(TCPSingleton_HeartStop);
        }

        public void Start()
        {
            // Each call to Start creates a new thread and overwrites th, so Abort only reaches the
            // thread from the most recent Start.
            th = new Thread(() =>
            {
                Beat();
            });

            // As a background thread it does not keep the process alive after the foreground
            // threads exit.
            th.IsBackground = true;

            th.Start();
        }

        public void Abort()
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            this.globalSingleTon.TCPSingleton.HeartBeatRecv -= new HeartBeartRecvHandler(TCPSingleton_HeartBeatRecv);
            this.globalSingleTon.TCPSingleton.HeartStop -= new HeartStopHandler(TCPSingleton_HeartStop);
            if (th != null && th.IsAlive)
            {
                try
                {
                    // Clearing the flag first lets the loop end at its next check even if Abort
                    // throws, and that exception is swallowed by the empty catch.
                    this.IsBeating = false;
                    th.Abort();
                }
                catch 
                {
                }
            }
        }

        private void TCPSingleton_HeartStop()
        {
            if (mHeartStop != null)
            {
                mHeartStop();
            }
        }

        private void TCPSingleton_HeartBeatRecv()
        {
            this.globalSingleTon.LastHeartBeat = System.DateTime.Now;
        }


        public void Beat()
        {
           
            while (IsBeating)
            {
                this.globalSingleTon.TCPSingleton.HeartBeat();
                // The interval is in seconds: a value of 30 sleeps 30000 ms, a value of 0 sends
                // heartbeats back to back, and IsBeating is only re-checked after each sleep ends.
                Thread.Sleep(sleepSecond * 1000);
            }
        }
    }
}
