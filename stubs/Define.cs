// Stands in for the host's library of Velbevan.Common.Define: only what XGZL uses.
using System;
using System.Collections.Generic;

namespace Velbevan.Common.Define
{
    public class PacketHeadInfo1
    {
        public byte[] HEADTAG;
        public int PACKET_SIZE;
    }

    public class PacketHeadInfo : PacketHeadInfo1
    {
        public PacketHeadInfo(PacketHeadInfo1 info)
        {
            HEADTAG = info.HEADTAG;
            PACKET_SIZE = info.PACKET_SIZE;
        }
    }

    public class ArgValueJson
    {
        public int ID;
        public string VALUE;

        public ArgValueJson()
        {
        }

        public ArgValueJson(int id, string value)
        {
            ID = id;
            VALUE = value;
        }
    }

    public class ParseDataJson
    {
        public int DATAID;
        public List<ArgValueJson> DATAVALUE;
        public List<ArgValueJson> DEVICEID;
    }

    public class TypeDev
    {
        public UInt32 typeId;
    }

    public class CollectDev
    {
        public List<ArgValueJson> deviceIds = new List<ArgValueJson>();
        public List<ArgValueJson> dllArgs = new List<ArgValueJson>();
    }

    public class Item
    {
        public TypeDev typeDev = new TypeDev();
        public CollectDev collectDev = new CollectDev();
    }

    public enum DeviceType
    {
        DEV_SINGLE,
        DEV_MULTI,
    }

    public enum TypeName
    {
        VER_WATER_SETTLE,
    }

    public class GetCommandMethodArgs
    {
        public int collectId;
        public DeviceType deviceType;
        public List<Item> delegateedItems;
        public Item curItem;
    }

    public class GetParseDataMethodArgs
    {
        public byte[] datas;
    }

    public class GetProcessParseDataMethodArgs
    {
        public Item item;
        public ParseDataJson parseData;
    }

    public class RemoveNotifyMethodArgs
    {
    }

    public static class Define
    {
        public static string GetValueFromId(List<ArgValueJson> values, int id)
        {
            ArgValueJson value = values.Find(v => v.ID == id);
            return value == null ? null : value.VALUE;
        }
    }
}
