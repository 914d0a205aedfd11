// Stand-in for the UnitySerializer library: values written in order to a byte array and read back in that order.
using System.IO;

public class UnitySerializer
{
    readonly MemoryStream stream = new MemoryStream();
    readonly BinaryWriter writer;
    readonly BinaryReader reader;

    public UnitySerializer(byte[] data = null)
    {
        if (data != null)
        {
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
        writer = new BinaryWriter(stream);
        reader = new BinaryReader(stream);
    }

    public byte[] ByteArray
    {
        get
        {
            writer.Flush();
            return stream.ToArray();
        }
    }

    public void Serialize(double value) { writer.Write(value); }
    public void Serialize(long value) { writer.Write(value); }
    public void Serialize(int value) { writer.Write(value); }
    public void Serialize(bool value) { writer.Write(value); }
    public void Serialize(string value) { writer.Write(value ?? ""); }
    public void Serialize(float value) { writer.Write(value); }

    public double DeserializeDouble() { return reader.ReadDouble(); }
    public long DeserializeLong() { return reader.ReadInt64(); }
    public int DeserializeInt() { return reader.ReadInt32(); }
    public bool DeserializeBool() { return reader.ReadBoolean(); }
    public string DeserializeString() { return reader.ReadString(); }
    public float DeserializeFloat() { return reader.ReadSingle(); }
}
