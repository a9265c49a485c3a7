/*
 * Makes blocking calls out of asynchronous scanner requests sent through the server proxy. Each
 * method builds a request and sends it. It then waits on a wait handle until a completion
 * callback, a refused send or a timeout lets it go on, and returns what the callback saved in a
 * captured local. Writes return a success flag, reads return the reply bytes, and the free check
 * runs a polling accessor whose promise sets the handle.
 */
using System.Threading;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Correction.Service.Model
{
    internal class TemperatureGlobal
    {
        /// <summary>
        /// All three conditions must hold: the package succeeded, communication was OK and the ack
        /// code is zero. Any one of them failing counts as failure.
        /// </summary>
        internal static bool IsCompleteOK(PackageBase pack)
        {
            return pack.PackResult == PackageResults.Success && pack.CommResult == CommResults.OK && pack.AckCode == 0;
        }

        internal static bool CommonSendCommand(ILCTServerBaseProxy serverProxy, string commPort,
            DeviceTypes deviceTypes, byte senderIndex, byte portIndex,
            ushort scanBdIndex, int addr, string strTag, byte[] data)
        {
            bool bRes = false;
            using AutoResetEvent locker = new AutoResetEvent(false);
            // The 32-bit address is split into two 16-bit halves for the request. For example,
            // 0x01020304 gives high 0x0102 and low 0x0304.
            ushort addrHigh = (ushort)((addr & 0xFFFF0000) >> 16);
            const byte brightnessIndex = 0;
            ushort addrLow = (ushort)(addr & 0x0000FFFF);
            PackageRequestWriteData pack = new PackageRequestWriteData(commPort, 0xFE, senderIndex,
                (byte)deviceTypes, portIndex, scanBdIndex, addrHigh, addrLow, brightnessIndex, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT,
                strTag, false, data, data.Length,
                null, delegate(object sender, CompletePackageRequestEventArgs readResult)
                {
                    // The callback expects RecvedPackageRequestEventArgs; any other argument type
                    // throws InvalidCastException inside the callback.
                    RecvedPackageRequestEventArgs receivedResult = (RecvedPackageRequestEventArgs)readResult;
                    bRes = IsCompleteOK(receivedResult.Request);
                    locker.Set();
                });

            // A refused send never reaches the callback, so the event is set here instead. WaitOne
            // below has no timeout, so without this branch the call would block forever.
            if (!serverProxy.SendRequestWriteData(pack))
            {
                bRes = false;
                locker.Set();
            }

            locker.WaitOne();
            return bRes;
        }

        internal static byte[] CommonReceiveCommand(ILCTServerBaseProxy serverProxy, string commPort,
            byte senderIndex, byte portIndex,
            ushort scanBdIndex, int addr, string strTag, int replyDataLen)
        {
            using AutoResetEvent locker = new AutoResetEvent(false);
            ushort addrHigh = (ushort)(addr >> 16);
            const byte brightnessIndex = 0;
            ushort addrLow = (ushort)(addr & 0x0000FFFF);
            // Stays null when the send is refused. Otherwise it holds the reply's Data, which the
            // callback reads without checking the package status.
            byte[] data = null;
            // Unlike the write helper, the device type here is always SCANNER.
            PackageRequestReadData pack = new PackageRequestReadData(commPort, 0xFE, senderIndex, (byte)DeviceTypes.SCANNER, portIndex, scanBdIndex,
                addrHigh, addrLow, brightnessIndex, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, strTag,
                replyDataLen, null, delegate(object sender, CompletePackageRequestEventArgs readResult)
                {
                    var readData = ((RecvedPackageRequestEventArgs)readResult).Request as PackageRequestReadData;
                    data = readData.Data;
                    locker.Set();
                });

            if (!serverProxy.SendRequestReadData(pack))
            {
                locker.Set();
            }

            locker.WaitOne();
            return data;
        }
        
        internal static bool CheckScannerIsFree(ILCTServerBaseProxy serverProxy, string selectedPortName, byte senderIndex, byte portIndex, int connectIndex, int timeout, int interval, int excutCount)
        {
            AutoResetEvent pollAutoResetEvent = new AutoResetEvent(false);
            CheckResult pollResult = CheckResult.Succeed;
            string exMessage = string.Empty;
            PollingScannerRegisterAccessor pollingScannerRegisterAccessor = new PollingScannerRegisterAccessor(serverProxy);
            pollingScannerRegisterAccessor.ExcuteCheck(serverProxy, new PollingScannerRegisterAccessor.PackInfo()
            {
                Com = selectedPortName,
                Sender = senderIndex,
                Port = portIndex,
                Scanner = (ushort)connectIndex
            }, interval, excutCount).Then(result =>
            {
                pollResult = result;
                pollAutoResetEvent.Set();
            }).Catch(ex =>
            {
                exMessage = ex.Message;
                pollAutoResetEvent.Set();
            });
            // Returns false when no signal arrives within timeout, when the poll ends with a
            // result other than Succeed, or when the Catch branch recorded a non-empty exception
            // message.
            if (!pollAutoResetEvent.WaitOne(timeout, false) || (pollResult != CheckResult.Succeed) || (!string.IsNullOrEmpty(exMessage)))
            {
                return false;
            }
            return true;
        }
    }
}
