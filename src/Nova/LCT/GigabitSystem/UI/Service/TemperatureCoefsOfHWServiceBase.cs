/*
 * Sends temperature-correction commands to sending boards through an ILCTServerBaseProxy and reads
 * the correction switch back. Each write API funnels into WritePackageToAllCabinetOfPort. That
 * method walks the display's port addresses once per sender index, broadcasts a fixed command
 * sequence for the chosen PackageType, and checks with PollScannerIsFree that the display's first
 * scan board is free after each step, stopping at the first failure. ReadSwitchData instead sends
 * one read request and blocks on an AutoResetEvent until CallBack has stored the reply in
 * ackResultList under the request's Tag. Subclasses supply ReadCoefs and WriteTemperatureCoefs.
 */
using Correction.Service.Model;
using Newtonsoft.Json;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.UI.Extensions;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.LCT.Message.Client;
using Nova.Message.Common;
using RSG;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Nova.LCT.GigabitSystem.UI.Service
{
    public abstract class TemperatureCoefsOfHWServiceBase: ITemperatureCoefsOfHWService
    {
        protected ILCTServerBaseProxy proxy;
        protected PackageGenerator PackageGenerator = new PackageGenerator();
        /// <summary>
        /// Replies keyed by request Tag. CallBack adds them and ReadSwitchData removes them after
        /// reading, because Dictionary.Add throws if a reply with the same Tag is still stored.
        /// </summary>
        protected Dictionary<string, PackageBase> ackResultList = new Dictionary<string, PackageBase>();

        public TemperatureCoefsOfHWServiceBase(ILCTServerBaseProxy proxy)
        {
            this.proxy = proxy;
        }

        public byte? ReadSwitchData(string selectedPortName, byte senderIndex, byte portIndex, ushort connectIndex)
        {
            // The event is set from the completion callback, which can run on another thread. The
            // using block disposes it when this method returns.
            using (AutoResetEvent locker = new AutoResetEvent(false))
            {
                // The begin callback only logs. The completion callback first stores the reply and
                // then releases the waiting thread.
                PackageRequestReadData send = this.PackageGenerator.GetReadSwitchCmdPackage(selectedPortName, senderIndex, portIndex, connectIndex, RequestBeginCallback, (sender, e) =>
                {
                    this.CallBack(sender, e);
                    // 发送完成数据给另外一个线程通知
                    locker.Set();
                });
                // A refused request gets no callback, so it returns at once.
                if (!this.proxy.SendRequestReadData(send))
                {
                    return null;
                }

                // Blocks with no timeout until the completion callback has stored the reply and
                // set the event.
                locker.WaitOne();

                // CallBack adds the entry before locker.Set, so the key is present once WaitOne
                // returns.
                var model = this.ackResultList[send.Tag];
                this.ackResultList.Remove(send.Tag);
                var result = model as PackageRequestReadData;
                if (result.IsSuccess())
                {
                    // The first byte of the reply is the switch value; GetTemperatureCoefsSwitch
                    // treats 0x51 as on.
                    var switchByte = result.Data[0];
                    this.ackResultList.Remove(send.Tag);
                    return switchByte;
                }
                else
                {
                    SystemLogCtrl.Info("读取温度校正开关失败：" + JsonConvert.SerializeObject(result));
                    // A reply that fails IsSuccess is logged in full and reported as null, the
                    // same as a refused send.
                    return null;
                }
            }
        }

        public abstract RectTemperatureCoefs ReadCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo);

        public bool WriteSwitch(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, bool state)
        {
            LEDDisplayInfo.GetFirstScanBoardInList(out ScanBoardRegionInfo firstScanInfo);

            byte[] data = new byte[1];
            if (state)
            {
                // 0x51 turns correction on and 0x50 turns it off, matching the 0x51 check in
                // GetTemperatureCoefsSwitch.
                data[0] = 0x51;
            }
            else
            {
                data[0] = 0x50;
            }

            // The byte array goes in param[0], which the Switch case casts back to byte[].
            return this.WritePackageToAllCabinetOfPort(selectedPortName, LEDDisplayInfo, PackageType.Switch, new object[] { data });
        }

        /// <summary>
        /// Sends the given switch byte as is, with no mapping from a bool.
        /// </summary>
        public bool WriteSwitch(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, byte data)
        {
            return this.WritePackageToAllCabinetOfPort(selectedPortName, LEDDisplayInfo, PackageType.Switch, new object[] { new byte[] { data } });
        }

        public bool WriteClearCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo)
        {
            // Clear, SaveToFlash and CoefsErase pass null for param; their cases send fixed bytes
            // and never read it.
            return this.WritePackageToAllCabinetOfPort(selectedPortName, LEDDisplayInfo, PackageType.Clear, null);
        }

        public bool WriteSaveToFlash(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo)
        {
            return this.WritePackageToAllCabinetOfPort(selectedPortName, LEDDisplayInfo, PackageType.SaveToFlash, null);
        }

        public abstract bool WriteTemperatureCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, RectTemperatureCoefs currentTemperatureCoefs);

        public bool TemperatureCoefsErase(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo)
        {
            return this.WritePackageToAllCabinetOfPort(selectedPortName, LEDDisplayInfo, PackageType.CoefsErase, null);
        }

        public bool WriteTemperatureCoefsWithCmd(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, WriteTemperatureCoefsWithCmdParam param)
        {
            // The object goes in param[0], and the WriteTemperatureCoefsWithCmd case casts it back
            // and serializes it with ToData.
            return this.WritePackageToAllCabinetOfPort(selectedPortName, LEDDisplayInfo, PackageType.WriteTemperatureCoefsWithCmd, new object[] { param });
        }

        /// <summary>
        /// Returns false when the display has no port addresses, because isSuccess starts false and
        /// the loop never runs. Otherwise the result is that of the last command sent for the last
        /// sender. A type with no case leaves isSuccess unchanged.
        /// </summary>
        protected bool WritePackageToAllCabinetOfPort(string selectedPortName, ILEDDisplayInfo lEDDisplayInfo, PackageType type, object[] param)
        {
            bool isSuccess = false;
            List<ScreenPortAddrInfo> sendAddress = new List<ScreenPortAddrInfo>();
            lEDDisplayInfo.GetScreenPortAddrInfo(out sendAddress);

            // Every readiness check below uses this first scan board, whichever sender is being
            // addressed.
            lEDDisplayInfo.GetFirstScanBoardInList(out ScanBoardRegionInfo firstScanInfo);

            var handledSenderIndexes = new List<int>();

            foreach (var sender in sendAddress)
            {
                // Commands go to the port and scan-board broadcast addresses of a sender, so one
                // pass per sender index covers it, and further port entries of the same sender are
                // skipped.
                if (handledSenderIndexes.Contains(sender.SenderIndex))
                {
                    continue;
                }

                // Checks that the board is free before the first command for each sender.
                if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                {
                    SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡开始下发轮询失败");
                    return false;
                }

                // Each case sends its commands in a fixed order and checks the first scan board
                // after each one. Any failure logs and returns false at once, so later senders get
                // nothing.
                switch (type)
                {
                    // Sends the caller's byte[] from param[0] to the switch address.
                    case PackageType.Switch:
                        //进入温度校正的状态
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                   DeviceTypes.SendingBoard,
                                                                   sender.SenderIndex,
                                                                   SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                   SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                   TemperatureConstants.C_TEMPERATURE_SWITSH_ADDR,
                                                                   "SetSwitchStatus",
                                                                   (byte[])param[0]);
                        // The check after the switch command means the next sender only starts
                        // once the first scan board is free again.
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("下发开关状态失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡下发开关状态后轮询失败");
                            return false;
                        }
                        break;
                    // Clear has two steps, each sending 0x05 to its own address. Step two is sent
                    // only after step one succeeded and the board is free again.
                    case PackageType.Clear:
                        //清除第一步
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_CLEANONE_ADDR,
                                                                  "SetClearOne",
                                                                  new byte[] { 0x05 });
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("清除第一步失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡清除第一步后轮询失败");
                            return false;
                        }

                        //清除第二步
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_CLEANTWO_ADDR,
                                                                  "SetClearTwo",
                                                                  new byte[] { 0x05 });
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("清除第二步失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡清除第二步后轮询失败");
                            return false;
                        }
                        break;
                    // Saving to flash writes 0x00 to the coefficient address and then 0x10 to the
                    // flag-bit address, in that order.
                    case PackageType.SaveToFlash:
                        //温度校正存储到FLASH
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_COEFS_WELD_ADDR,
                                                                  "SetCuringThermalCoefficient",
                                                                  new byte[] { 0x00 });
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("固化热力系数失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡固化热力系数后轮询失败");
                            return false;
                        }

                        // The flag bit is only written after the coefficient command succeeded and
                        // the board was found free.
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_FLAGBIT_WELD_ADDR,
                                                                  "SetCuringFlagbit",
                                                                  new byte[] { 0x10 });
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("固化标识位失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡固化标识位后轮询失败");
                            return false;
                        }
                        break;
                    // Upload order: 0x05 to the start/stop address, then the coefficient bytes
                    // from param[1], then 0x05 to three flag-bit addresses, then 0x00 to the same
                    // start/stop address to end. param[1] must hold a byte[], and param[0] is not
                    // read here.
                    case PackageType.WriteTemperatureCoefs:
                        //系数上传开始
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_STARTORSTOP_ADDR,
                                                                  "SetCoefsUpStart",
                                                                  new byte[] { 0x05 });
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("校正系数上传开始下发失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡下发系数上传开始后轮询失败");
                            return false;
                        }

                        //系数上传
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_COEFS_ADDR,
                                                                  "SetCoefsUp",
                                                                  (byte[])param[1]);

                        // The coefficient bytes are passed to CommonSendCommand in one call,
                        // whatever their length.
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("系数上传失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡系数上传后轮询失败");
                            return false;
                        }

                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_FLAGBIT_SETUP_ADDR,
                                                                  "SetFlagbit",
                                                                  new byte[] { 0x05 });

                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("标志位设置失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡标志位设置后轮询失败");
                            return false;
                        }

                        // 兼容箱体工具和Xserver，额外发送标识位（-）
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_FLAGBIT_SETUP_ONE_ADDR,
                                                                  "SetFlagbitOne",
                                                                  new byte[] { 0x05 });

                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("标志位设置失败，兼容箱体工具和Xserver（-）！");
                            return isSuccess;
                        }
                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡标志位设置后（兼容箱体工具和Xserver（-））轮询失败");
                            return false;
                        }

                        // 兼容箱体工具和Xserver，额外发送标识位（二）
                        isSuccess = this.SetFlagbitTwo(selectedPortName, firstScanInfo, sender, true);
                        if (!isSuccess)
                        {
                            return isSuccess;
                        }

                        //系数上传结束
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_STARTORSTOP_ADDR,
                                                                  "SetCoefsUpEnd",
                                                                  new byte[] { 0x00 });
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("校正系数上传结束下发失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡下发校正系数上传结束后轮询失败");
                            return false;
                        }

                        break;
                    // Sends one 12-byte WriteTemperatureCoefsWithCmdParam block, so a whole
                    // rectangle gets one color triple in a single command.
                    case PackageType.WriteTemperatureCoefsWithCmd:
                        //命令下发系数
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  0x010000AA,
                                                                  "SetCoefsWithCmd",
                                                                  ((WriteTemperatureCoefsWithCmdParam)param[0]).ToData());
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("命令下发系数失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡命令下发系数后轮询失败");
                            return false;
                        }
                        break;
                    // Erase writes 0x00 to the erase address and then sets flag bit two to 0x00,
                    // the opposite of the 0x05 written after an upload.
                    case PackageType.CoefsErase:
                        isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                      selectedPortName,
                                                                  DeviceTypes.SendingBoard,
                                                                  sender.SenderIndex,
                                                                  SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                  SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  TemperatureConstants.C_TEMPERATURE_ERASE_ADDR,
                                                                  "SetCoefsErase",
                                                                  new byte[] { 0x00 });
                        if (!isSuccess)
                        {
                            SystemLogCtrl.Info("系数擦除失败！");
                            return isSuccess;
                        }

                        if (!this.PollScannerIsFree(firstScanInfo, selectedPortName))
                        {
                            SystemLogCtrl.Info($"发送卡-网口-接收卡（{firstScanInfo.SenderIndex}-{firstScanInfo.PortIndex}-{firstScanInfo.ConnectIndex}）这张卡系数擦除后轮询失败");
                            return false;
                        }

                        // 兼容箱体工具和Xserver，额外发送标识位（二）
                        isSuccess = this.SetFlagbitTwo(selectedPortName, firstScanInfo, sender, false);
                        if (!isSuccess)
                        {
                            return isSuccess;
                        }

                        break;
                }

                // Recorded only after every command for this sender succeeded, since any failure
                // has already returned.
                handledSenderIndexes.Add(sender.SenderIndex);
            }

            return isSuccess;
        }

        /// <summary>
        /// 兼容箱体工具和Xserver，额外发送标识位（二）
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="scanBoardInfo"></param>
        /// <param name="portAddrInfo"></param>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        protected bool SetFlagbitTwo(string selectedPortName, ScanBoardRegionInfo scanBoardInfo, ScreenPortAddrInfo portAddrInfo, bool isOpen)
        {
            //标志位
            bool isSuccess = TemperatureGlobal.CommonSendCommand(this.proxy,
                                                                            selectedPortName,
                                                                            DeviceTypes.SendingBoard,
                                                                            portAddrInfo.SenderIndex,
                                                                            SystemAddress.PORT_BROADCAST_ADDRESS,
                                                                            SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                            TemperatureConstants.C_TEMPERATURE_FLAGBIT_SETUP_TWO_ADDR,
                                                                            "SetFlagbitTwo",
                                                                            new byte[] { (byte)(isOpen ? 0x05 : 0x00) });

            // isOpen true sends 0x05 and false sends 0x00. Failures are logged here so callers can
            // return without logging.
            if (!isSuccess)
            {
                SystemLogCtrl.Info($"标志位设置失败，兼容箱体工具和Xserver（二）！");
                return isSuccess;
            }
            if (!this.PollScannerIsFree(scanBoardInfo, selectedPortName))
            {
                SystemLogCtrl.Info($"发送卡-网口-接收卡（{scanBoardInfo.SenderIndex}-{scanBoardInfo.PortIndex}-{scanBoardInfo.ConnectIndex}）这张卡标志位设置后（兼容箱体工具和Xserver（二））轮询失败");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 轮询指定扫描板
        /// </summary>
        /// <param name="scanBoardInfo"></param>
        /// <param name="commPort"></param>
        /// <returns></returns>
        protected bool PollScannerIsFree(ScanBoardRegionInfo scanBoardInfo, string commPort)
        {
            // Delegates to TemperatureGlobal.CheckScannerIsFree with the given board's sender,
            // port and connect indexes and fixed numeric arguments.
            return TemperatureGlobal.CheckScannerIsFree(this.proxy, commPort, scanBoardInfo.SenderIndex, scanBoardInfo.PortIndex, scanBoardInfo.ConnectIndex, 60000, 100, 500);
        }

        protected void CallBack(object sender, CompletePackageRequestEventArgs res)
        {
            var cmd = res.Request;
            // Runs before the completion lambda sets the event, so the entry exists when the
            // waiting thread resumes.
            this.ackResultList.Add(cmd.Tag, cmd);

            SystemLogCtrl.Info($"收到包：{JsonConvert.SerializeObject(cmd)}");
        }

        protected void RequestBeginCallback(object sender, BeginPackageRequestEventArgs e)
        {
            SystemLogCtrl.Info($"开始发送包：{JsonConvert.SerializeObject(e.Request)}");
        }

        public bool GetTemperatureCoefsSwitch(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo)
        {
            // Reads one byte from the switch address of the first scan board only.
            LEDDisplayInfo.GetFirstScanBoardInList(out ScanBoardRegionInfo firstScanInfo);
            byte[] bytes = TemperatureGlobal.CommonReceiveCommand(this.proxy,
                                                                   selectedPortName,
                                                                   firstScanInfo.SenderIndex,
                                                                   firstScanInfo.PortIndex,
                                                                   firstScanInfo.ConnectIndex,
                                                                   TemperatureConstants.C_TEMPERATURE_SWITSH_ADDR,
                                                                   "GetSwitchStatus",
                                                                   1);

            // A failed read also returns false, so false does not tell "off" apart from
            // "unreadable".
            if (bytes == null)
            {
                SystemLogCtrl.Info($"获取开关状态失败！");
                return false;
            }
            // Any byte other than 0x51, including 0x50, counts as off.
            return bytes[0] == 0x51;
        }
    }

}
