/*
 * Tracks and drives one external process launched from the configured executable, keeping a state
 * number and raising StateChanged when it changes. Start and Stop set STARTING or STOPPING, but
 * only CheckState sets STARTED or STOPPED. Because Start needs STOPPED and Stop needs STARTED,
 * CheckState must run to leave the initial IDLE state or a pending state before either acts again.
 */
using System;

namespace nsoftware.ZenviRio
{
    public class QBConnectorServer
    {
        #region Constants
        public const int STATE_IDLE = -1;
        public const int STATE_STOPPED = 0;
        public const int STATE_STARTING = 1;
        public const int STATE_STARTED = 2;
        public const int STATE_STOPPING = 3;
        #endregion
        #region Members
        private static QBConnectorServer m_Instance = null;
        /// <summary>
        /// -1 means no known process id; CheckState clears it when the process is no longer
        /// running.
        /// </summary>
        private int m_PID = -1;
        private int m_State = STATE_IDLE;
        private EventHandler StateChangedObj;
        #endregion
        private QBConnectorServer()
        {
            
        }

        public static QBConnectorServer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new QBConnectorServer();
                    // The process id is looked up here, but State stays IDLE until CheckState
                    // runs.
                    m_Instance.m_PID = Utils.GetQBConnectorProcId(Configs.Instance.ExeFileName);
                }
                return m_Instance;
            }
        }

        public void Start()
        {
            if (CanStart)
            {
                State = STATE_STARTING;
                // Passes "/configfile", with " hkcu" appended when GetHKCU returns true, then
                // waits through WaitForQBExeRunning with 5 and true.
                m_PID = Utils.Run(Configs.Instance.ExeFilePath, "/configfile" + (Utils.GetHKCU() ? " hkcu" : ""));
                Utils.WaitForQBExeRunning(5, true);
            }
        }

        public void Stop()
        {
            if (CanStop)
            {
                State = STATE_STOPPING;
                Utils.TerminateQBExe();
                // Each check that still finds the process running waits 100 ms, so the wait is at
                // most 50 checks, about 5 seconds. Checks after the process has exited cost no
                // wait.
                for (int i = 0; i < 50; i++)
                {
                    if (Utils.IsQBExeRunning()) Utils.Wait(100);
                }
            }
        }

        public void Restart()
        {
            CheckState();
            Stop();
            // Stop leaves the state at STOPPING, so CheckState has to run before CanStart can
            // become true. If the process stays alive, Restart returns without starting.
            while (!CanStart)
            {
                Utils.Wait(100);
                CheckState();
                if (CanStop) return;
            }
            Start();
        }

        public bool IsStarted
        {
            get
            {
                return CanStop;
            }
        }

        public bool CanStart
        {
            get
            {
                return m_State == STATE_STOPPED;
            }
        }

        public bool CanStop
        {
            get
            {
                return m_State == STATE_STARTED;
            }
        }

        public bool CanRestart
        {
            get
            {
                return CanStop;
            }
        }

        public int State
        {
            get
            {
                return m_State;
            }
            set
            {
                if (value != m_State)
                {
                    m_State = value;
                    fireStateChanged();
                }
            }
        }

        /// <summary>
        /// Looks up the process id if none is known, and no id means STOPPED. With an id,
        /// IsQBExeRunning decides the state, not the id itself. A stopped process clears the id so
        /// the next call searches again.
        /// </summary>
        public void CheckState()
        {
            if (m_PID == -1)
            {
                m_PID = Utils.GetQBConnectorProcId(Configs.Instance.ExeFileName);
            }
            if (m_PID == -1)
            {
                State = STATE_STOPPED;
            }
            else
            {
                if (Utils.IsQBExeRunning())
                {
                    State = STATE_STARTED;
                }
                else
                {
                    m_PID = -1;
                    State = STATE_STOPPED;
                }
            }
        }


        /// <summary>
        /// Called only from the State setter, so handlers run only on real changes and on the
        /// thread that set State.
        /// </summary>
        private void fireStateChanged()
        {
            if (StateChangedObj != null) StateChangedObj(this, EventArgs.Empty);
        }

        public event EventHandler StateChanged
        {
            add
            {
                StateChangedObj += value;
            }
            remove
            {
                StateChangedObj -= value;
            }
        }
    }
}
