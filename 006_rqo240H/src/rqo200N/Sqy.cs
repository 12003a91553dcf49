/*
 * Provides named locks: bZ claims the lock for a name and waits up to timeout milliseconds, and vM
 * releases it. D creates Sqt for kind 0, throws DG for kind 1 and returns null for any other kind.
 * Sqt keeps one LockEntry per name in a static table guarded by SyncRoot, so instances built with
 * the same name share one Available flag.
 */
using System;
using System.Threading;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    internal abstract class Sqy
    {
        /// <exception cref="DG"/>
        public abstract void bZ(int timeout);
        public abstract void vM();
        public static Sqy D(string name, int kind)
        {
            Sqy result;
            int selector = kind;
            switch (selector)
            {
                case 0:
                    result = new Sqt(name);
                    break;
                case 1:
                    throw new DG("NotImplemented", "This feature is not yet implemented.");
                default:
                    result = null;
                    break;
            }
            return result;
        }
    }
    internal sealed class Sqt : Sqy
    {
        private static readonly object SyncRoot = new object();
        private static readonly BBS<string, Sqt.LockEntry> Entries = new BBS<string, Sqt.LockEntry>();
        private string name;

        public Sqt(string name)
        {
            this.name = name;
        }

        /// <exception cref="DG"/>
        public override void bZ(int timeout)
        {
            Sqt.LockEntry entry;
            bool lockTaken;
            bool found;
            lock (SyncRoot)
            {
                found = Entries.ContainsKey(name);
                if (found) entry = Entries.x(name);
                else
                {
                    entry = new Sqt.LockEntry();
                    Entries.H(name, entry);
                }
                // Fast path: an available entry is claimed under SyncRoot and the method returns
                // without waiting.
                found = entry.Available;
                if (found)
                {
                    entry.Available = false;
                    return;
                }
            }
            lockTaken = false;
            try
            {
                Monitor.Enter(entry, ref lockTaken);
                try
                {
                    // The wait's timeout result is not used. Instead, the recheck under SyncRoot
                    // below decides, and throws SqX if the entry is still taken.
                    Wait(entry, timeout);
                }
                catch (Exception)
                {
                    throw new SqX("Replicate is busy.");
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(entry);
            }
            lock (SyncRoot)
            {
                if (!entry.Available) throw new SqX("Replicate is busy.");
                entry.Available = false;
            }
        }
        /// <summary>
        /// Sets Available and pulses one waiter while holding both SyncRoot and the entry's
        /// monitor. An unknown name does nothing.
        /// </summary>
        public override void vM()
        {
            string key;
            Sqt.LockEntry entry;
            bool found;
            bool lockTaken;
            lock (SyncRoot)
            {
                key = name;
                found = Entries.ContainsKey(key);
                if (found)
                {
                    entry = Entries.x(name);
                    entry.Available = true;
                    lockTaken = false;
                    try
                    {
                        Monitor.Enter(entry, ref lockTaken);
                        Pulse(entry);
                    }
                    finally
                    {
                        if (lockTaken) Monitor.Exit(entry);
                    }
                }
            }
        }
        private static void Wait(object target, int timeout)
        {
            Monitor.Wait(target, timeout);
        }
        private static void Pulse(object target)
        {
            Monitor.Pulse(target);
        }
        internal sealed class LockEntry
        {
            public object Gate = new object();
            public bool Available = true;
        }
    }
}
