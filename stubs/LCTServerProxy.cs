// Stand-in for the control server and its cards: the real server commands sending and receiving
// cards over a serial or network port, and neither is here. This proxy serves one port name and
// keeps a register memory for each receiving card that it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.Common;
using Nova.Message.Common;

namespace Nova.LCT.Message.Client
{
    /// <summary>
    /// The control server as the service sees it; false means the server refused the request and
    /// no callback will come.
    /// </summary>
    public interface ILCTServerBaseProxy
    {
        bool SendRequestReadData(PackageRequestReadData request);

        bool SendRequestWriteData(PackageRequestWriteData request);
    }

    /// <summary>
    /// Answers each request on another thread: the begin callback, if any, then the complete
    /// callback. A byte never written reads 0; a request for a card that it lacks is answered as no
    /// reply, and one for another port name is refused.
    /// </summary>
    public class LCTServerProxy : ILCTServerBaseProxy
    {
        private readonly string portName;

        /// <summary>
        /// Each card's registers, by address.
        /// </summary>
        private readonly Dictionary<ScanBoardRegionInfo, Dictionary<int, byte>> memories = new Dictionary<ScanBoardRegionInfo, Dictionary<int, byte>>();

        public LCTServerProxy(string portName, IEnumerable<ScanBoardRegionInfo> cards)
        {
            this.portName = portName;
            foreach (var card in cards)
            {
                this.memories.Add(card, new Dictionary<int, byte>());
            }
        }

        public bool SendRequestReadData(PackageRequestReadData request)
        {
            return this.Answer(request, memory =>
            {
                byte[] data = new byte[request.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    memory.TryGetValue(request.Address + i, out data[i]);
                }
                request.Data = data;
            });
        }

        public bool SendRequestWriteData(PackageRequestWriteData request)
        {
            return this.Answer(request, memory =>
            {
                for (int i = 0; i < request.Length; i++)
                {
                    memory[request.Address + i] = request.Data[i];
                }
            });
        }

        /// <summary>
        /// Runs the access on the card that the request names or, for the broadcast port and
        /// receiving card, on every card behind its sending card.
        /// </summary>
        private bool Answer(PackageBase request, Action<Dictionary<int, byte>> access)
        {
            if (request.CommPort != this.portName)
            {
                return false;
            }

            bool isBroadcast = request.PortIndex == SystemAddress.PORT_BROADCAST_ADDRESS
                && request.ScanBoardIndex == SystemAddress.SCANBOARD_BROADCAST_ADDRESS;
            Task.Run(() =>
            {
                request.BeginRequest?.Invoke(this, new BeginPackageRequestEventArgs(request));
                lock (this.memories)
                {
                    var targets = this.memories.Where(card => card.Key.SenderIndex == request.SenderIndex
                        && (isBroadcast || (card.Key.PortIndex == request.PortIndex && card.Key.ConnectIndex == request.ScanBoardIndex))).ToList();
                    targets.ForEach(card => access(card.Value));
                    request.PackResult = PackageResults.Success;
                    request.CommResult = targets.Count > 0 ? CommResults.OK : CommResults.NoReply;
                    request.AckCode = 0;
                }
                request.CompleteRequest?.Invoke(this, new RecvedPackageRequestEventArgs(request));
            });
            return true;
        }
    }
}
