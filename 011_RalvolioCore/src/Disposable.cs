/*
 * Base for disposable types: subclasses put their cleanup in DoDispose, and Dispose runs it at
 * most once per instance because m_Disposed makes later calls return early.
 */
using System;

namespace Ralvolio.Core
{
    public abstract class Disposable : IDisposable
    {
        // To detect redundant calls
        bool m_Disposed = false;

        protected abstract void DoDispose();

        /// <summary>
        /// dispose implementation used to free object properties
        /// </summary>
        /// <param name="disposing">is disposing</param>
        void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;
            
            if (disposing)
            {
                DoDispose();
            }
            m_Disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

       
    }
}
