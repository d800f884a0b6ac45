// Stand-in for Google.ProtocolBuffers.ByteString (protobuf-csharp-port): the immutable bytes of a bytes field.
namespace Google.ProtocolBuffers
{
    public sealed class ByteString
    {
        private readonly byte[] bytes;

        private ByteString(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public static ByteString CopyFrom(byte[] bytes) => new ByteString(bytes == null ? new byte[0] : (byte[])bytes.Clone());

        public byte[] ToByteArray() => (byte[])bytes.Clone();
    }
}
