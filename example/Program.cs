// Plays the host's part for XGZL.
using System;
using System.Collections.Generic;
using Velbevan.Common.Define;

namespace Velbevan.Server.MyLibs.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            PacketHeadInfo head = XGZL.GetPacketInfoMethod();
            Console.WriteLine("Head: {0} Size: {1}", Convert.ToHexString(head.HEADTAG), head.PACKET_SIZE);

            List<Item> items = new List<Item>();
            // The first argument is stored on every device under argument key 5, and each later
            // argument is a device id under key 1. At least one id must follow the first argument,
            // or items[0] below throws ArgumentOutOfRangeException.
            for (int i = 1; i < args.Length; i++)
            {
                Item item = new Item();
                // Only this type makes GetProcessParseDataMethod return values; the tests get null
                // for type 1.
                item.typeDev.typeId = (UInt32)TypeName.VER_WATER_SETTLE;
                item.collectDev.deviceIds.Add(new ArgValueJson(1, args[i]));
                item.collectDev.dllArgs.Add(new ArgValueJson(5, args[0]));
                items.Add(item);
            }
            XGZL xgzl = new XGZL();
            DeviceType deviceType = items.Count == 1 ? DeviceType.DEV_SINGLE : DeviceType.DEV_MULTI;
            GetCommandMethodArgs commandArgs = new GetCommandMethodArgs { deviceType = deviceType, curItem = items[0], delegateedItems = items };
            // Repeated calls with the same DEV_MULTI arguments give the next delegated item's
            // command each time, as the tests show, so this loop prints one command per device.
            // collectId stays 0 because the tests get null for collectId 1, and [0] would then
            // throw.
            for (int i = 0; i < items.Count; i++)
            {
                Console.WriteLine("Command: {0}", Convert.ToHexString(xgzl.GetCommandMethod(commandArgs)[0]));
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Convert.FromHexString throws FormatException on odd-length or non-hex input,
                // which ends the program. A frame of the wrong length or with altered check bytes
                // gives null instead.
                List<ParseDataJson> results = xgzl.GetParseDataMethod(new GetParseDataMethodArgs { datas = Convert.FromHexString(line) });
                if (results == null)
                {
                    Console.WriteLine("Frame refused: {0}", line);
                    continue;
                }
                foreach (ParseDataJson result in results)
                {
                    string deviceId = Define.GetValueFromId(result.DEVICEID, 1);
                    // Parsed results are matched to the configured items by the id string stored
                    // under key 1 on both sides.
                    Item item = items.Find(x => Define.GetValueFromId(x.collectDev.deviceIds, 1) == deviceId);
                    if (item == null)
                    {
                        Console.WriteLine("Device {0}: not configured", deviceId);
                        continue;
                    }
                    ParseDataJson values = XGZL.GetProcessParseDataMethod(new GetProcessParseDataMethodArgs { item = item, parseData = result });
                    Console.WriteLine("Device {0}: {1}", deviceId, string.Join(" ", values.DATAVALUE.ConvertAll(v => v.ID + "=" + v.VALUE)));
                }
            }
        }
    }
}
