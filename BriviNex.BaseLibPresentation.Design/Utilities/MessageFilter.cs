using System;
using System.Runtime.InteropServices;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    /// <summary>
    /// While it lives, retries the COM calls to Visual Studio that it rejects because it is busy,
    /// instead of failing them (Windows only: it registers a COM message filter on the thread).
    /// </summary>
    internal sealed class MessageFilter : IOleMessageFilter, IDisposable
    {
        private const int ServerCallIsHandled = 0;
        private const int ServerCallRetryLater = 2;
        private const int PendingMessageWaitDefProcess = 2;
        private const int RetryImmediately = 99;
        private const int CancelCall = -1;

        private readonly IOleMessageFilter _oldFilter;

        public MessageFilter()
        {
            CoRegisterMessageFilter(this, out _oldFilter);
        }

        public void Dispose()
        {
            CoRegisterMessageFilter(_oldFilter, out IOleMessageFilter _);
        }

        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return ServerCallIsHandled;
        }

        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // The callee is busy: the call is retried at once, until it gives up for good.
            return dwRejectType == ServerCallRetryLater ? RetryImmediately : CancelCall;
        }

        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return PendingMessageWaitDefProcess;
        }

        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);
    }

    [ComImport]
    [Guid("00000016-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);

        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
    }
}
