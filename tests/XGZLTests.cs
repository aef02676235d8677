/*
 * Checks XGZL's packet head, command building, frame parsing and water-settlement processing with
 * xUnit. xUnit builds a new class instance for each test, so the frame and the XGZL object start
 * fresh each time, and the change ParseData makes to frame reaches no other test. The helpers give
 * each device id key 1 and argument key 5, and pass the first item as curItem.
 */
using System.Collections.Generic;
using Velbevan.Common.Define;
using Xunit;

namespace Velbevan.Server.MyLibs.Tests
{
    public class XGZLTests
    {
        /// <summary>
        /// An 11-byte frame from device 1 that starts with the head tag and matches PACKET_SIZE;
        /// ParseData shows that its last byte is checked.
        /// </summary>
        byte[] frame = { 0xAA, 0x55, 1, 4, 0x6E, 0, 1, 0x0F, 0x4B, 0xDE, 0xA5 };
        XGZL xgzl = new XGZL();

        static Item Device(int id)
        {
            Item item = new Item();
            item.collectDev.deviceIds.Add(new ArgValueJson(1, id.ToString()));
            item.collectDev.dllArgs.Add(new ArgValueJson(5, "100.5"));
            return item;
        }

        List<byte[]> Command(int collectId, DeviceType deviceType, params Item[] items)
        {
            return xgzl.GetCommandMethod(new GetCommandMethodArgs { collectId = collectId, deviceType = deviceType, curItem = items[0], delegateedItems = new List<Item>(items) });
        }

        List<ParseDataJson> Parse(byte[] datas)
        {
            return xgzl.GetParseDataMethod(new GetParseDataMethodArgs { datas = datas });
        }

        [Fact]
        public void PacketHead()
        {
            PacketHeadInfo head = XGZL.GetPacketInfoMethod();
            Assert.Equal(new byte[] { 0xAA, 0x55 }, head.HEADTAG);
            Assert.Equal(11, head.PACKET_SIZE);
        }

        [Fact]
        public void CollectCommand()
        {
            // The frames for devices 1 and 2 differ only in byte 2 and in the last two bytes.
            byte[] one = { 0xAA, 0x55, 1, 0x0A, 0, 0, 0xE3, 0x35 };
            byte[] two = { 0xAA, 0x55, 2, 0x0A, 0, 0, 0xA7, 0x35 };
            Assert.Equal(new[] { two }, Command(0, DeviceType.DEV_SINGLE, Device(2)));
            Item[] items = { Device(1), Device(2) };
            // In DEV_MULTI mode, successive calls on one XGZL step through the delegated items and
            // wrap round: device 1, then 2, then 1 again.
            Assert.Equal(new[] { one }, Command(0, DeviceType.DEV_MULTI, items));
            Assert.Equal(new[] { two }, Command(0, DeviceType.DEV_MULTI, items));
            Assert.Equal(new[] { one }, Command(0, DeviceType.DEV_MULTI, items));
            // collectId 1 gives null even for a single device.
            Assert.Null(Command(1, DeviceType.DEV_SINGLE, items));
        }

        [Fact]
        public void ParseData()
        {
            ParseDataJson item = Assert.Single(Parse(frame));
            Assert.Equal("0=113.4 4=1 5=391.5", string.Join(" ", item.DATAVALUE.ConvertAll(v => v.ID + "=" + v.VALUE)));
            Assert.Equal("1", Define.GetValueFromId(item.DEVICEID, 1));
            // Eight zero bytes are shorter than PACKET_SIZE and lack the head tag, so the frame is
            // refused.
            Assert.Null(Parse(new byte[8]));
            frame[10] ^= 1;
            Assert.Null(Parse(frame));
        }

        [Fact]
        public void WaterSettlement()
        {
            Item item = Device(1);
            item.typeDev.typeId = (uint)TypeName.VER_WATER_SETTLE;
            GetProcessParseDataMethodArgs args = new GetProcessParseDataMethodArgs { item = item, parseData = Parse(frame)[0] };
            // With argument 5 at 100.5 and value 0 parsed as 113.4, value 1 is expected to be
            // 12.9, to six decimals.
            Assert.Equal(12.9, double.Parse(Define.GetValueFromId(XGZL.GetProcessParseDataMethod(args).DATAVALUE, 1)), 6);
            item.typeDev.typeId = 1;
            Assert.Null(XGZL.GetProcessParseDataMethod(args));
        }
    }
}
