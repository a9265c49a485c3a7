// Stand-in for the control program's receiving-card polling (Nova.LCT.GigabitSystem.PollingScannerRegister),
// which can't be had here: it reads a status byte of the card through the proxy until one read
// is answered.
using System;
using System.Threading;
using System.Threading.Tasks;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Nova.Message.Common;
using RSG;

namespace Nova.LCT.GigabitSystem.PollingScannerRegister
{
    public enum CheckResult
    {
        Succeed,

        /// <summary>
        /// The card never answered.
        /// </summary>
        NoReply
    }

    public class PollingScannerRegisterAccessor
    {
        /// <summary>
        /// The receiving card's status register.
        /// </summary>
        private const int StatusAddress = 0x0A000000;

        /// <summary>
        /// The stand-in reads through the proxy handed to ExcuteCheck.
        /// </summary>
        public PollingScannerRegisterAccessor(ILCTServerBaseProxy proxy)
        {
        }

        /// <summary>
        /// The receiving card to poll.
        /// </summary>
        public class PackInfo
        {
            public string Com { get; set; }
            public byte Sender { get; set; }
            public byte Port { get; set; }
            public ushort Scanner { get; set; }
        }

        /// <summary>
        /// Without blocking its caller, reads the card's status byte up to count times, interval
        /// milliseconds apart: Succeed at the first read answered, NoReply when none is; a read that
        /// the proxy refuses rejects the promise.
        /// </summary>
        public IPromise<CheckResult> ExcuteCheck(ILCTServerBaseProxy proxy, PackInfo info, int interval, int count)
        {
            Promise<CheckResult> promise = new Promise<CheckResult>();
            Task.Run(() =>
            {
                for (int i = 0; i < count; i++)
                {
                    if (i > 0)
                    {
                        Thread.Sleep(interval);
                    }

                    bool isAnswered = false;
                    using (ManualResetEventSlim done = new ManualResetEventSlim(false))
                    {
                        var pack = new PackageRequestReadData(info.Com, 0xFE, info.Sender, (byte)DeviceTypes.SCANNER, info.Port, info.Scanner,
                            (ushort)(StatusAddress >> 16), (ushort)(StatusAddress & 0xFFFF), 0, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "PollingScanner", 1,
                            null, (sender, e) =>
                            {
                                isAnswered = e.Request.PackResult == PackageResults.Success && e.Request.CommResult == CommResults.OK && e.Request.AckCode == 0;
                                done.Set();
                            });
                        if (!proxy.SendRequestReadData(pack))
                        {
                            promise.Reject(new InvalidOperationException($"The server refused the poll of card {info.Sender}-{info.Port}-{info.Scanner} on {info.Com}."));
                            return;
                        }
                        done.Wait();
                    }

                    if (isAnswered)
                    {
                        promise.Resolve(CheckResult.Succeed);
                        return;
                    }
                }
                promise.Resolve(CheckResult.NoReply);
            });
            return promise;
        }
    }
}
