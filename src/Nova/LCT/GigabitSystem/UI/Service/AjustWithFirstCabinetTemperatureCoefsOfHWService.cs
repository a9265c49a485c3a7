/*
 * Reads temperature correction coefficients from the first scan board in the display list only,
 * and writes coefficient data through the base class's per-port write helper. The read sends a
 * request, blocks until the completion callback has run, and then takes the reply out of
 * ackResultList by the package tag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.UI.Extensions;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.LCT.GigabitSystem.UI.Service;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.UI.Service
{
    public class AjustWithFirstCabinetTemperatureCoefsOfHWService : TemperatureCoefsOfHWServiceBase
    {
        public AjustWithFirstCabinetTemperatureCoefsOfHWService(ILCTServerBaseProxy proxy) : base(proxy) { }
        public override RectTemperatureCoefs ReadCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo)
        {
            // The size of this first board sets both how much is read and the size of the returned
            // coefficients.
            LEDDisplayInfo.GetFirstScanBoardInList(out ScanBoardRegionInfo scanBoardInfo);
            using (AutoResetEvent locker = new AutoResetEvent(false))
            {
                var pack = PackageGenerator.GetReadDataPackage(selectedPortName, scanBoardInfo, RequestBeginCallback, (sender, e) =>
                {
                    CallBack(sender, e);
                    locker.Set();
                });
                // The callback stores the reply in ackResultList under the package tag, which is
                // why the lookup below uses pack.Tag.
                // A refused request gets no callback, so it returns at once.
                if (!proxy.SendRequestReadData(pack))
                {
                    return null;
                }
                // There is no timeout, so this returns only after the completion callback sets the
                // event.
                locker.WaitOne();
                var packResult = ackResultList[pack.Tag];
                ackResultList.Remove(pack.Tag);
                var packReadData = packResult as PackageRequestReadData;
                if (packReadData.IsSuccess())
                {
                    // The reply bytes are copied into a new array, so the returned coefficients do
                    // not hold the reply package's buffer.
                    byte[] data = new byte[packReadData.Data.Length];
                    Array.Copy(packReadData.Data, 0, data, 0, packReadData.Data.Length);
                    ackResultList.Remove(pack.Tag);
                    return new RectTemperatureCoefs(scanBoardInfo.Width, scanBoardInfo.Height, data);
                }
                else
                {
                    // A failed reply is logged as JSON and gives null, the same result as a
                    // refused send.
                    SystemLogCtrl.Info("读取温度校正系数失败：" + JsonConvert.SerializeObject(packReadData));
                    return null;
                }
            }
        }
        public override bool WriteTemperatureCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, RectTemperatureCoefs currentTemperatureCoefs)
        {
            var wrappedValue = currentTemperatureCoefs.GetAllData();
            // Empty coefficient data returns false without writing anything. Otherwise Item1 and
            // Item2 are passed, in that order, as the package parameters.
            if (wrappedValue.Item2.Length == 0) return false;
            return WritePackageToAllCabinetOfPort(selectedPortName, LEDDisplayInfo, PackageType.WriteTemperatureCoefs, new object[] { wrappedValue.Item1, wrappedValue.Item2 });
        }
    }
}
