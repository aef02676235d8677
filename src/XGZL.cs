/*
 * Builds polling requests for devices that answer with 0xAA 0x55-headed frames, and turns their
 * replies into id/value lists. GetCommandMethod returns one 8-byte request per call. For
 * multi-device setups it steps through the delegated items using the shared index field, and each
 * request carries the device's address byte and a CRC-16. GetParseDataMethod checks a reply's CRC
 * and then decodes three big-endian 16-bit fields into values 0, 4 and 5, with the address byte as
 * device id 1. GetProcessParseDataMethod runs on that parsed result and, for settlement devices,
 * appends value 1 as the level minus a configured zero level.
 */
using System;
using System.Collections.Generic;
using Velbevan.Common.Define;
using Velbevan.Tools;

namespace Velbevan.Server.MyLibs
{
    public class XGZL
    {
        public static PacketHeadInfo GetPacketInfoMethod()
        {
            PacketHeadInfo1 headInfo = new PacketHeadInfo1();
            headInfo.HEADTAG = new byte[] { 0xAA, 0x55 };
            // Eleven bytes fits the layout the parser reads: two header bytes, an address byte,
            // three 16-bit fields, and two CRC bytes.
            headInfo.PACKET_SIZE = 11;
            return new PacketHeadInfo(headInfo);
        }
        /// <summary>
        /// Round-robin position into delegatedItems for DEV_MULTI polling; it persists between
        /// calls on the same instance.
        /// </summary>
        int index = 0;
        public List<byte[]> GetCommandMethod(GetCommandMethodArgs args)
        {
            // Only collect id 0 has a command set; any other id is logged and yields null.
            if (args.collectId == 0)
            {
                return GetCollectCommand(args);
            }
            else
            {
                Logger.Instence.Debug("Collect Id:{0} UnKnown", args.collectId);
                return null;
            }
        }
        public List<ParseDataJson> GetParseDataMethod(GetParseDataMethodArgs args)
        {
            byte[] data = args.datas;
            // Shorter frames are rejected before the CRC is computed or fields at offsets up to 8
            // are read.
            if (data.Length < 9)
            {
                Logger.Instence.Debug("Data len:{0} too Small", data.Length);
                return null;
            }

            //CRC校验
            byte[] ret = StrTool.CRC_16(data, 0, data.Length - 2, 0);

            // The CRC covers everything except the last two bytes and is stored with ret[1] first,
            // then ret[0], matching how GetCollectCommand writes it.
            if (ret[0] != data[data.Length - 1] || ret[1] != data[data.Length - 2])
            {
                Logger.Instence.Debug("CRC Check Error calc:[{0}][{1}] rec:[{2}][{3}]", ret[1], ret[0], data[data.Length - 1], data[data.Length - 2]);
                return null;
            }


            List<ParseDataJson> items = new List<ParseDataJson>();
            // DataId = 0 
            List<ArgValueJson> datas = GetParseCollectValue(data);
            List<ArgValueJson> deviceId = new List<ArgValueJson>();
            // The address byte is reported as a decimal string, so 0x0C becomes "12".
            deviceId.Add(new ArgValueJson(1, data[2].ToString()));
            items.Add(new ParseDataJson { DATAID = 0, DATAVALUE = datas, DEVICEID = deviceId, });

            return items;
        }
        public static ParseDataJson GetProcessParseDataMethod(GetProcessParseDataMethodArgs args)
        {
            TypeName typeId = (TypeName)args.item.typeDev.typeId;
            List<ArgValueJson> dllArgs = args.item.collectDev.dllArgs;
            ParseDataJson parseData = args.parseData;

            double level = Convert.ToDouble(Define.GetValueFromId(parseData.DATAVALUE, 0));
            if (typeId == TypeName.VER_WATER_SETTLE)
            {
                double zeroLevel = Convert.ToDouble(Define.GetValueFromId(dllArgs, 5));
                double settlement = level - zeroLevel;
                // The settlement is appended to the same DATAVALUE list in place. For example, a
                // level of 123.4 and a zero level of 120.0 add roughly 3.4 as id 1.
                parseData.DATAVALUE.Add(new ArgValueJson { ID = 1, VALUE = Convert.ToString(settlement), });
            }
            else
            {
                Logger.Instence.Debug("Device TypeId:{0} Unknown", typeId);
                return null;
            }
            return parseData;
        }

        public void RemoveNotifyMethod(RemoveNotifyMethodArgs args)
        {
        }

        List<byte[]> GetCollectCommand(GetCommandMethodArgs args)
        {
            List<byte[]> result = new List<byte[]>();
            if (args.deviceType == DeviceType.DEV_MULTI)
            {
                if (args.delegateedItems.Count == 0)
                {
                    return null;
                }
                // Wraps to the first item, which also covers a list that shrank since the last
                // call; with three items, successive calls poll 0, 1, 2, 0.
                if (index > args.delegateedItems.Count - 1)
                {
                    index = 0;
                }

                Item item = args.delegateedItems[index];
                var command = GetCollectCommand(item);
                if (command == null)
                {
                    return null;
                }
                result.Add(command);

                // The index advances only after a command was built, so a null command makes the
                // next call retry the same item.
                index++;
            }
            else if (args.deviceType == DeviceType.DEV_SINGLE)
            {
                var command = GetCollectCommand(args.curItem);
                if (command == null)
                {
                    return null;
                }
                result.Add(command);
            }
            else
            {
                Logger.Instence.Debug("CollectCommand DeviceType:{0} Unknown", args.deviceType);
                return null;
            }

            return result;
        }
        byte[] GetCollectCommand(Item item)
        {
            byte[] dataBuf = { 0xAA, 0x55, 0x01, 0x0A, 0x00, 0x00, 0xE3, 0x35 };
            string deviceID = Define.GetValueFromId(item.collectDev.deviceIds, 1);

            // The int-to-byte cast keeps only the low eight bits, so an id of 300 becomes 44.
            dataBuf[2] = (byte)Convert.ToInt32(deviceID);

            byte[] ret = StrTool.CRC_16(dataBuf, 0, 6, 0);

            // The CRC over bytes 0–5 overwrites the template's last two bytes in the same order
            // the reply check expects.
            dataBuf[6] = ret[1];
            dataBuf[7] = ret[0];
            return dataBuf;
        }


        static List<ArgValueJson> GetParseCollectValue(byte[] data)
        {
            List<ArgValueJson> datas = new List<ArgValueJson>();
            // Each field is big-endian. For example, bytes 0x04 0xD2 give 1234, which is scaled by
            // 0.1 to 123.4; Addr is left unscaled.
            double level = (data[3] * 256 + data[4]) * 0.1;
            double Addr = data[5] * 256 + data[6];
            double F = (data[7] * 256 + data[8]) * 0.1;
            datas.Add(new ArgValueJson(0,level.ToString()));
            datas.Add(new ArgValueJson(4,Addr.ToString()));
            datas.Add(new ArgValueJson(5,F.ToString()));
            return datas;
        }
    }
}
