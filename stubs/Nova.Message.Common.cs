// Stand-in for the request packages of the control-server client library (Nova.Message.Common),
// which can't be had here: the members that the service calls, and what the stand-in server
// (LCTServerProxy) needs to answer a request.
using System;
using Nova.IO.Port;

namespace Nova.Message.Common
{
    /// <summary>
    /// Result of packing a request; NONE and Success are one value under two names: packed
    /// without error.
    /// </summary>
    public enum PackageResults
    {
        Error,
        Success,
        NONE = Success
    }

    /// <summary>
    /// A request to one card, or to every card behind a sending card; the callbacks are internal,
    /// so the logs' JsonConvert.SerializeObject leaves them out.
    /// </summary>
    public abstract class PackageBase
    {
        protected PackageBase(string commPort, byte senderIndex, byte portIndex, ushort scanBoardIndex, ushort addrHigh, ushort addrLow,
            string tag, int length, BeginPackageRequestEventHandler beginRequest, CompletePackageRequestEventHandler completeRequest)
        {
            this.CommPort = commPort;
            this.SenderIndex = senderIndex;
            this.PortIndex = portIndex;
            this.ScanBoardIndex = scanBoardIndex;
            this.Address = (addrHigh << 16) | addrLow;
            this.Tag = tag;
            this.Length = length;
            this.BeginRequest = beginRequest;
            this.CompleteRequest = completeRequest;
        }

        public string CommPort { get; }
        public byte SenderIndex { get; }
        public byte PortIndex { get; }
        public ushort ScanBoardIndex { get; }

        /// <summary>
        /// Register address: the high half shifted left by 16, or'ed with the low half.
        /// </summary>
        public int Address { get; }

        public string Tag { get; }

        /// <summary>
        /// Bytes to read, or bytes of Data to write.
        /// </summary>
        public int Length { get; }

        public PackageResults PackResult { get; internal set; }
        public CommResults CommResult { get; internal set; }

        /// <summary>
        /// 0 when the card accepted the request.
        /// </summary>
        public int AckCode { get; internal set; }

        internal BeginPackageRequestEventHandler BeginRequest { get; }
        internal CompletePackageRequestEventHandler CompleteRequest { get; }
    }

    public class PackageRequestReadData : PackageBase
    {
        public PackageRequestReadData(string commPort, byte sourceAddress, byte senderIndex, byte deviceType, byte portIndex, ushort scanBoardIndex,
            ushort addrHigh, ushort addrLow, byte brightnessIndex, int timeout, string tag, int readLength,
            BeginPackageRequestEventHandler beginRequest, CompletePackageRequestEventHandler completeRequest)
            : base(commPort, senderIndex, portIndex, scanBoardIndex, addrHigh, addrLow, tag, readLength, beginRequest, completeRequest)
        {
        }

        /// <summary>
        /// The bytes read, once the request has completed with a reply; null before.
        /// </summary>
        public byte[] Data { get; internal set; }
    }

    public class PackageRequestWriteData : PackageBase
    {
        /// <param name="flag">Passed as false by every caller; the stand-in does not use it.</param>
        public PackageRequestWriteData(string commPort, byte sourceAddress, byte senderIndex, byte deviceType, byte portIndex, ushort scanBoardIndex,
            ushort addrHigh, ushort addrLow, byte brightnessIndex, int timeout, string tag, bool flag, byte[] data, int dataLength,
            BeginPackageRequestEventHandler beginRequest, CompletePackageRequestEventHandler completeRequest)
            : base(commPort, senderIndex, portIndex, scanBoardIndex, addrHigh, addrLow, tag, dataLength, beginRequest, completeRequest)
        {
            this.Data = data;
        }

        public byte[] Data { get; }
    }

    public delegate void BeginPackageRequestEventHandler(object sender, BeginPackageRequestEventArgs e);

    public delegate void CompletePackageRequestEventHandler(object sender, CompletePackageRequestEventArgs e);

    public class BeginPackageRequestEventArgs : EventArgs
    {
        public BeginPackageRequestEventArgs(PackageBase request)
        {
            this.Request = request;
        }

        public PackageBase Request { get; }
    }

    public class CompletePackageRequestEventArgs : EventArgs
    {
        public CompletePackageRequestEventArgs(PackageBase request)
        {
            this.Request = request;
        }

        public PackageBase Request { get; }
    }

    /// <summary>
    /// What the server hands to the complete callback once it has answered.
    /// </summary>
    public class RecvedPackageRequestEventArgs : CompletePackageRequestEventArgs
    {
        public RecvedPackageRequestEventArgs(PackageBase request) : base(request)
        {
        }
    }
}

namespace Nova.IO.Port
{
    /// <summary>
    /// Stand-in for the port library's communication result; OK and RECV_OK are one value under
    /// two names: the reply came back.
    /// </summary>
    public enum CommResults
    {
        NoReply,
        OK,
        RECV_OK = OK
    }
}
