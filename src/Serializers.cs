using System;
using UnityEngine;
using Locus.NetMessage;

/// <summary>
/// Registers the value serializers of the game server connection, the counterpart of
/// SerializersChat for the chat server. [LidParam] classes, lists and dictionaries are taken apart
/// by the library itself; the functions here cover the plain values and the Unity value types that
/// may appear as operation parameters or results. Both ends of the connection must use the same
/// functions.
/// </summary>
public class Serializers
{
    /// <summary>
    /// Guards against registering twice when NetworkMgr starts again after a restart.
    /// </summary>
    static bool applied = false;

    public static void ApplyCommonSerializers()
    {
        if (applied)
        {
            return;
        }

        applied = true;

        NetSerializers.AddSerializer<bool>((NetIncomingMessage msg) => { return msg.ReadBoolean(); }, (bool val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<byte>((NetIncomingMessage msg) => { return msg.ReadByte(); }, (byte val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<sbyte>((NetIncomingMessage msg) => { return msg.ReadSByte(); }, (sbyte val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<short>((NetIncomingMessage msg) => { return msg.ReadInt16(); }, (short val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<ushort>((NetIncomingMessage msg) => { return msg.ReadUInt16(); }, (ushort val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<int>((NetIncomingMessage msg) => { return msg.ReadInt32(); }, (int val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<uint>((NetIncomingMessage msg) => { return msg.ReadUInt32(); }, (uint val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<long>((NetIncomingMessage msg) => { return msg.ReadInt64(); }, (long val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<ulong>((NetIncomingMessage msg) => { return msg.ReadUInt64(); }, (ulong val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<float>((NetIncomingMessage msg) => { return msg.ReadFloat(); }, (float val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<double>((NetIncomingMessage msg) => { return msg.ReadDouble(); }, (double val, NetOutgoingMessage msg) => { msg.Write(val); });
        NetSerializers.AddSerializer<string>(StringOnRead, StringOnWrite);

        NetSerializers.AddSerializer<DateTime>(DateTimeOnRead, DateTimeOnWrite);
        NetSerializers.AddSerializer<TimeSpan>((NetIncomingMessage msg) => { return new TimeSpan(msg.ReadInt64()); }, (TimeSpan val, NetOutgoingMessage msg) => { msg.Write(val.Ticks); });

        NetSerializers.AddSerializer<Vector2>(Vec2OnRead, Vec2OnWrite);
        NetSerializers.AddSerializer<Vector3>(Vec3OnRead, Vec3OnWrite);
        NetSerializers.AddSerializer<Quaternion>(QuaternionOnRead, QuaternionOnWrite);
    }

    /// <summary>
    /// A null string goes over as empty, so the reading side never gets null.
    /// </summary>
    static void StringOnWrite(string val, NetOutgoingMessage msg)
    {
        msg.Write(val ?? string.Empty);
    }

    static string StringOnRead(NetIncomingMessage msg)
    {
        return msg.ReadString();
    }

    /// <summary>
    /// Dates travel as ticks with their kind, so a UTC server time stays UTC on arrival.
    /// </summary>
    static void DateTimeOnWrite(DateTime val, NetOutgoingMessage msg)
    {
        msg.Write(val.Ticks);
        msg.Write((byte)val.Kind);
    }

    static DateTime DateTimeOnRead(NetIncomingMessage msg)
    {
        long ticks = msg.ReadInt64();
        DateTimeKind kind = (DateTimeKind)msg.ReadByte();
        return new DateTime(ticks, kind);
    }

    static void Vec2OnWrite(Vector2 vec, NetOutgoingMessage msg)
    {
        msg.Write(vec.x);
        msg.Write(vec.y);
    }

    static Vector2 Vec2OnRead(NetIncomingMessage msg)
    {
        return new Vector2(msg.ReadFloat(), msg.ReadFloat());
    }

    static void Vec3OnWrite(Vector3 vec, NetOutgoingMessage msg)
    {
        msg.Write(vec.x);
        msg.Write(vec.y);
        msg.Write(vec.z);
    }

    static Vector3 Vec3OnRead(NetIncomingMessage msg)
    {
        return new Vector3(msg.ReadFloat(), msg.ReadFloat(), msg.ReadFloat());
    }

    static void QuaternionOnWrite(Quaternion q, NetOutgoingMessage msg)
    {
        msg.Write(q.x);
        msg.Write(q.y);
        msg.Write(q.z);
        msg.Write(q.w);
    }

    static Quaternion QuaternionOnRead(NetIncomingMessage msg)
    {
        return new Quaternion(msg.ReadFloat(), msg.ReadFloat(), msg.ReadFloat(), msg.ReadFloat());
    }
}
