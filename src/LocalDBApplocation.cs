/*
 * Exposes one process-wide instance of the local database service, created lazily under a lock,
 * and lets listeners learn when it shuts down. DestroyInstance terminates that instance, which
 * closes its connection and raises LocalDBClosed. It then clears the field, so the next Instance
 * access builds a fresh object with no open connection and no subscribers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace TORTAVIA.NetView.LocalDBService
{
    public class LocalDBApplocation : LocalDBService
    {
        #region 单例
        private static LocalDBApplocation m_Instance = null;
        private static object lockObject = new Object();
        public static LocalDBApplocation Instance
        {
            get
            {
                // The null check sits inside the lock so that concurrent first callers all receive
                // the same instance.
                lock (lockObject)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new LocalDBApplocation();
                    }
                }
                return m_Instance;
            }
        }
        public static void DestroyInstance()
        {
            if (m_Instance != null)
            {
                m_Instance.Terminate();
                // Handlers attached to the old instance are not carried over, so listeners must
                // subscribe again on the new Instance.
                m_Instance = null;
            }
        }
        #endregion

        public void Terminate()
        {
            // The connection is closed before the event fires, so handlers already see the
            // database as disconnected.
            this.CloseConnect();
            if (_localdbclosed != null)
            {
                _localdbclosed(this, EventArgs.Empty);
            }
        }

        #region 事件          
        private EventHandler _localdbclosed;
        public event EventHandler LocalDBClosed
        {
            // Synchronized locks the instance for add and remove, so concurrent subscribers cannot
            // overwrite each other's handlers while the delegates are combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _localdbclosed = (EventHandler)Delegate.Combine(_localdbclosed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _localdbclosed = (EventHandler)Delegate.Remove(_localdbclosed, value);
            }
        }
        #endregion
    }
}
