using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// The engine hands a published data array (doubles) to the host.
    /// </summary>
    public delegate RETURNCODE PublishTransferSyncEventHandler(IntPtr dataArrayPtr, int dataArraySize);
    /// <summary>
    /// A listener of the published data.
    /// </summary>
    public delegate RETURNCODE PublishSyncEventHandler(List<double> dataArrayList);

    /// <summary>
    /// Owns one native publish/subscribe object and passes each array the engine publishes on to
    /// PublishSyncEvent.
    /// </summary>
    public class SDCSubAndPub : IDisposable
    {
        protected PublishTransferSyncEventHandler PublishTransferSyncEvent;

        protected bool IsDisposed;

        public SDCSubAndPub()
        {
            // Until a listener is set, PublishTransfer returns FAILURE for every call.
            this.PublishSyncEvent = null;
            // Kept in a field so the garbage collector cannot reclaim the delegate while the
            // engine still holds its function pointer.
            PublishTransferSyncEvent = new PublishTransferSyncEventHandler(PublishTransfer);
            this.hCPubSubPtr = SDCSubAndPubInterface.SDCSubAndPubConstruct(PublishTransferSyncEvent);

            IsDisposed = false;
        }
        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method 
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~SDCSubAndPub()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        //Implement IDisposable.
        //Do not make this method virtual.
        //A derived class should not be able to override this method.

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected void Dispose(bool disposing)
        {
            // Repeated calls, including Dispose followed by the finalizer, do nothing.
            if (IsDisposed)
            {
                return;
            }

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                // Dispose managed resources.
            }
            // Zeroing the pointer after destruction keeps the native object from being destroyed
            // twice.
            if (this.hCPubSubPtr != IntPtr.Zero)
            {
                SDCSubAndPubInterface.SDCSubAndPubDestruct(this.hCPubSubPtr);
                this.hCPubSubPtr = IntPtr.Zero;
            }
            IsDisposed = true;
        }

        public PublishSyncEventHandler PublishSyncEvent { get; set; }
        public int SubAndPubHandle { get; set; }
        public IntPtr hCPubSubPtr { get; protected set; }

        //EDDL库中发布的变量转到DTM中进行数据交换
        protected RETURNCODE PublishTransfer(IntPtr dataArrayPtr, int dataArraySize)
        {
            // Returns FAILURE when there is no listener, the pointer is zero, the size is zero or
            // less, or the list ends up empty.
            List<double> dataArrayList = new List<double>();
            RETURNCODE ret = RETURNCODE.FAILURE;
            if (this.PublishSyncEvent != null)
            {
                if (dataArraySize > 0 && dataArrayPtr != IntPtr.Zero)
                {
                    double[] dataArray = new double[dataArraySize];
                    // Copies dataArraySize doubles of 8 bytes each. For example, a size of 3 reads
                    // 24 bytes, so the native buffer must hold at least that many.
                    Marshal.Copy(dataArrayPtr, dataArray, 0, dataArraySize);
                    for (int i = 0; i < dataArraySize; i++)
                    {
                        dataArrayList.Add(dataArray[i]);
                    }
                    if (dataArrayList.Count > 0)
                    {
                        ret = this.PublishSyncEvent(dataArrayList);
                    }
                }
            }
            return ret;
        }
    }
}
