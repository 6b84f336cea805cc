/*
 * Holds a public DBManager reference for data-access classes and tracks disposal with a flag; both
 * Dispose and the finalizer only set that flag, once, and release nothing else.
 */
using System;

namespace JalmeBex.Utility.DataAccess
{
    public class AccessBase : IDisposable
    {
        public DBManager dbManager;
        private bool disposed;

        public AccessBase()
        {
        }

        public virtual void Dispose()
        {
            this.Dispose(false);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            else
            {
                disposed = true;
            }
        }

        ~AccessBase()
        {
            Dispose(false);
        }
    }
}
