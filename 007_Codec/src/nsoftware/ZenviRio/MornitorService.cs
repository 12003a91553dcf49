/*
 * Controls a system service by running the configured executable with "/service ..." arguments and
 * reading the service state back as text. Install, Uninstall, Start and Stop first wait until the
 * service is neither starting nor stopping, then act only when the state calls for it. Disable,
 * Auto and Manual check only that the service is installed. The executable path is read from
 * Configs on first access to Instance and kept from then on.
 */
using System;

namespace nsoftware.ZenviRio
{
    public class MornitorService
    {
        #region Members
        public const int STATE_NOT_INSTALL = 0;
        public const int STATE_STARTING = 1;
        public const int STATE_STARTED = 2;
        public const int STATE_STOPPING = 3;
        public const int STATE_STOPPED = 4;

        private static MornitorService m_Instance = null;
        private string m_ExeFilePath = null;

        private MornitorService(string filePath)
        {
            m_ExeFilePath = filePath;
        }
        #endregion

        public static MornitorService Instance
        {
            get
            {
                if (m_Instance == null) m_Instance = new MornitorService(Configs.Instance.ExeFilePath);
                return m_Instance;
            }
        }

        public void Install()
        {
            WaitForStableState();
            if (!IsInstalled)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "/service install");
            }
        }

        public void Uninstall()
        {
            WaitForStableState();
            if (IsInstalled)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "/service delete");
            }
        }

        public void Start()
        {
            int state = WaitForStableState();
            // A service that is not installed also gets the start command; a started service needs
            // nothing.
            if (STATE_STOPPED == state || STATE_NOT_INSTALL == state)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "/service start");
            }
            else if (STATE_STARTED == state)
            {
                return;
            }
        }

        public void Stop()
        {
            // WaitForStableState never returns a pending state, so the final else is reached only
            // when the service is not installed, which is reported as an exception.
            int state = WaitForStableState();
            if (STATE_STARTED == state )
            {
                Utils.ExeCommandAs(m_ExeFilePath, "/service stop");
            }
            else if (STATE_STOPPED == state)
            {
                return;
            }
            else
                throw new Exception("The service is not installed.");
        }

        public bool IsInstalled
        {
            get
            {
                return GetState() != STATE_NOT_INSTALL;
            }
        }

        public void Disable()
        {
            if (IsInstalled)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "/service disabled");
            }
        }

        public void Auto()
        {
            if (IsInstalled)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "/service auto");
            }
        }

        public void Manual()
        {
            if (IsInstalled)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "/service manual");
            }
        }

        /// <summary>
        /// Maps the query text by case-sensitive substring tests. Text that matches none of them
        /// counts as not installed, the same as "not found".
        /// </summary>
        public int GetState()
        {
            string serviceInfo = Utils.QueryServiceState(Configs.Instance.ServiceName);
            if (serviceInfo.Contains("not found")) return STATE_NOT_INSTALL;
            else if (serviceInfo.Contains("starting")) return STATE_STARTING;
            else if (serviceInfo.Contains("started")) return STATE_STARTED;
            else if (serviceInfo.Contains("stopping")) return STATE_STOPPING;
            else if (serviceInfo.Contains("stopped")) return STATE_STOPPED;
            return STATE_NOT_INSTALL;
        }

        /// <summary>
        /// Polls every 200 ms with no time limit while a start or stop is pending, and returns the
        /// first state that is not pending.
        /// </summary>
        private int WaitForStableState()
        {
            int state = GetState();
            while (state == STATE_STARTING || state == STATE_STOPPING)
            {
                Utils.Wait(200);
                state = GetState();
            }
            return state;
        }
    }
}
