// Stand-in for UNet's wire types: NetworkWriter/NetworkReader binary serialization, ids, messages and attributes.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        MemoryStream stream = new MemoryStream();
        readonly BinaryWriter bw;

        public NetworkWriter() { bw = new BinaryWriter(stream, new UTF8Encoding(false)); }
        public void SeekZero() { stream.Position = 0; }
        public byte[] ToArray() { return stream.ToArray(); }

        public void StartMessage(short msgType)
        {
            SeekZero();
            stream.SetLength(0);
            bw.Write((ushort)0);
            bw.Write(msgType);
        }

        public void FinishMessage()
        {
            long end = stream.Position;
            stream.Position = 0;
            bw.Write((ushort)(end - 4));
            stream.Position = end;
        }

        public void WritePackedUInt32(uint value) { WritePackedUInt64(value); }

        public void WritePackedUInt64(ulong value)
        {
            if (value <= 240) { bw.Write((byte)value); return; }
            if (value <= 2287) { bw.Write((byte)((value - 240) / 256 + 241)); bw.Write((byte)((value - 240) % 256)); return; }
            if (value <= 67823) { bw.Write((byte)249); bw.Write((byte)((value - 2288) / 256)); bw.Write((byte)((value - 2288) % 256)); return; }
            int n = value <= 0xFFFFFF ? 3 : value <= 0xFFFFFFFF ? 4 : value <= 0xFFFFFFFFFF ? 5 : value <= 0xFFFFFFFFFFFF ? 6 : value <= 0xFFFFFFFFFFFFFF ? 7 : 8;
            bw.Write((byte)(247 + n));
            for (int i = 0; i < n; i++) bw.Write((byte)(value >> (8 * i)));
        }
        public void Write(byte value) { bw.Write(value); }
        public void Write(short value) { bw.Write(value); }
        public void Write(ushort value) { bw.Write(value); }
        public void Write(int value) { bw.Write(value); }
        public void Write(uint value) { bw.Write(value); }
        public void Write(float value) { bw.Write(value); }
        public void Write(double value) { bw.Write(value); }
        public void Write(bool value) { bw.Write(value); }

        public void Write(string value)
        {
            if (value == null) { bw.Write((ushort)0); return; }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= 32768) throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            bw.Write((ushort)bytes.Length);
            bw.Write(bytes);
        }

        public void WriteBytesAndSize(byte[] buffer, int count)
        {
            if (buffer == null || count == 0) { bw.Write((ushort)0); return; }
            bw.Write((ushort)count);
            bw.Write(buffer, 0, count);
        }

        public void WriteBytesFull(byte[] buffer)
        {
            if (buffer == null) { bw.Write((ushort)0); return; }
            WriteBytesAndSize(buffer, buffer.Length);
        }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(Color value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }


        public void Write(NetworkHash128 value) { bw.Write(value.Bytes()); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        public void Write(NetworkIdentity value) { WritePackedUInt32(value == null ? 0u : value.netId.Value); }
    }

    public class NetworkReader
    {
        readonly byte[] buffer;
        int pos;
        readonly int length;

        public NetworkReader() : this(new byte[0]) { }
        public NetworkReader(byte[] buffer) : this(buffer, 0, buffer.Length) { }
        internal NetworkReader(byte[] buffer, int offset, int count) { this.buffer = buffer; pos = offset; length = offset + count; }

        public uint Position { get { return (uint)pos; } }
        public int Length { get { return length; } }

        byte[] Take(int count)
        {
            if (count < 0 || pos + count > length) throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range: (" + count + ") " + ToString());
            byte[] r = new byte[count];
            Buffer.BlockCopy(buffer, pos, r, 0, count);
            pos += count;
            return r;
        }

        public byte ReadByte()
        {
            if (pos >= length) throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            return buffer[pos++];
        }

        public uint ReadPackedUInt32()
        {
            ulong v = ReadPackedUInt64();
            if (v > uint.MaxValue) throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + v);
            return (uint)v;
        }

        public ulong ReadPackedUInt64()
        {
            byte a0 = ReadByte();
            if (a0 < 241) return a0;
            byte a1 = ReadByte();
            if (a0 <= 248) return 240 + 256 * (ulong)(a0 - 241) + a1;
            byte a2 = ReadByte();
            if (a0 == 249) return 2288 + 256 * (ulong)a1 + a2;
            int n = a0 - 247;
            ulong v = a1 | ((ulong)a2 << 8);
            for (int i = 2; i < n; i++) v |= (ulong)ReadByte() << (8 * i);
            return v;
        }
        public short ReadInt16() { return BitConverter.ToInt16(Take(2), 0); }
        public ushort ReadUInt16() { return BitConverter.ToUInt16(Take(2), 0); }
        public int ReadInt32() { return BitConverter.ToInt32(Take(4), 0); }
        public uint ReadUInt32() { return BitConverter.ToUInt32(Take(4), 0); }
        public float ReadSingle() { return BitConverter.ToSingle(Take(4), 0); }
        public double ReadDouble() { return BitConverter.ToDouble(Take(8), 0); }
        public bool ReadBoolean() { return ReadByte() != 0; }

        public string ReadString()
        {
            ushort n = ReadUInt16();
            return n == 0 ? "" : Encoding.UTF8.GetString(Take(n));
        }
        public byte[] ReadBytesAndSize() { ushort n = ReadUInt16(); return n == 0 ? new byte[0] : Take(n); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public Color ReadColor() { return new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }


        public NetworkHash128 ReadNetworkHash128() { return NetworkHash128.FromBytes(Take(16)); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public NetworkIdentity ReadNetworkIdentity()
        {
            NetworkInstanceId id = ReadNetworkId();
            if (id.IsEmpty()) return null;
            NetworkIdentity found;
            return NetworkIdentity.spawned.TryGetValue(id, out found) && found != null ? found : null;
        }

        public override string ToString() { return "NetBuf sz:" + length + " pos:" + pos; }
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        readonly uint value;
        public NetworkInstanceId(uint value) { this.value = value; }
        public uint Value { get { return value; } }
        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);
        internal static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);
        public bool IsEmpty() { return value == 0; }
        public bool Equals(NetworkInstanceId other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId && Equals((NetworkInstanceId)obj); }
        public override int GetHashCode() { return (int)value; }
        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.value == c2.value; }
        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.value != c2.value; }
        public override string ToString() { return value.ToString(); }
    }

    public struct NetworkSceneId : IEquatable<NetworkSceneId>
    {
        readonly uint value;
        public uint Value { get { return value; } }
        public bool Equals(NetworkSceneId other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is NetworkSceneId && Equals((NetworkSceneId)obj); }
        public override int GetHashCode() { return (int)value; }
        public override string ToString() { return value.ToString(); }
    }

    public struct NetworkHash128 : IEquatable<NetworkHash128>
    {
        ulong hi, lo;

        internal byte[] Bytes()
        {
            byte[] b = new byte[16];
            for (int i = 0; i < 8; i++) { b[i] = (byte)(hi >> (56 - 8 * i)); b[8 + i] = (byte)(lo >> (56 - 8 * i)); }
            return b;
        }

        internal static NetworkHash128 FromBytes(byte[] b)
        {
            NetworkHash128 h = new NetworkHash128();
            for (int i = 0; i < 8; i++) { h.hi = (h.hi << 8) | b[i]; h.lo = (h.lo << 8) | b[8 + i]; }
            return h;
        }

        public void Reset() { hi = lo = 0; }
        public bool IsValid() { return hi != 0 || lo != 0; }

        public static NetworkHash128 Parse(string text)
        {
            byte[] b = new byte[16];
            string t = (text ?? "").PadRight(32, '0');
            for (int i = 0; i < 16; i++) b[i] = (byte)(Hex(t[2 * i]) * 16 + Hex(t[2 * i + 1]));
            return FromBytes(b);
        }

        static int Hex(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return 0;
        }

        public override string ToString() { return hi.ToString("x16") + lo.ToString("x16"); }
        public bool Equals(NetworkHash128 other) { return hi == other.hi && lo == other.lo; }
        public override bool Equals(object obj) { return obj is NetworkHash128 && Equals((NetworkHash128)obj); }
        public override int GetHashCode() { return (hi ^ lo).GetHashCode(); }
    }

    public class MsgType
    {
        public const short ObjectDestroy = 1, Rpc = 2, ObjectSpawn = 3, Owner = 4, Command = 5, LocalPlayerTransform = 6, SyncEvent = 7,
            UpdateVars = 8, SyncList = 9, ObjectSpawnScene = 10, NetworkInfo = 11, SpawnFinished = 12, ObjectHide = 13, CRC = 14,
            LocalClientAuthority = 15, LocalChildTransform = 16, Fragment = 17, PeerClientAuthority = 18, InternalHighest = 31,
            Connect = 32, Disconnect = 33, Error = 34, Ready = 35, NotReady = 36, AddPlayer = 37, RemovePlayer = 38, Scene = 39,
            Animation = 40, AnimationParameters = 41, AnimationTrigger = 42, LobbyReadyToBegin = 43, LobbySceneLoaded = 44,
            LobbyAddPlayerFailed = 45, LobbyReturnToLobby = 46, ReconnectPlayer = 47, Highest = 47;
    }

    public class Channels
    {
        public const int DefaultReliable = 0;
        public const int DefaultUnreliable = 1;
    }

    public enum NetworkError
    {
        Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong, WrongOperation, VersionMismatch,
        CRCMismatch, DNSFailure
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;
        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() { TMsg m = new TMsg(); m.Deserialize(reader); return m; }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class EmptyMessage : MessageBase { }

    public class StringMessage : MessageBase
    {
        public string value;
        public StringMessage() { }
        public StringMessage(string v) { value = v; }
        public override void Deserialize(NetworkReader reader) { value = reader.ReadString(); }
        public override void Serialize(NetworkWriter writer) { writer.Write(value); }
    }

    public class IntegerMessage : MessageBase
    {
        public int value;
        public IntegerMessage() { }
        public override void Deserialize(NetworkReader reader) { value = (int)reader.ReadPackedUInt32(); }
        public override void Serialize(NetworkWriter writer) { writer.WritePackedUInt32((uint)value); }
    }

    public class ErrorMessage : MessageBase
    {
        public int errorCode;
        public override void Deserialize(NetworkReader reader) { errorCode = reader.ReadUInt16(); }
        public override void Serialize(NetworkWriter writer) { writer.Write((ushort)errorCode); }
    }

    public class AddPlayerMessage : MessageBase
    {
        public short playerControllerId;
        public byte[] msgData;
        public int msgSize;
        public override void Deserialize(NetworkReader reader) { playerControllerId = (short)reader.ReadUInt16(); msgData = reader.ReadBytesAndSize(); msgSize = msgData.Length; }
        public override void Serialize(NetworkWriter writer) { writer.Write((ushort)playerControllerId); writer.WriteBytesAndSize(msgData, msgSize); }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { public int channel = Channels.DefaultReliable; }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { public int channel = Channels.DefaultReliable; }
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }
}
