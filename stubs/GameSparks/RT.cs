// Stand-in for the GameSparks SDK's real-time data (not its code): RTData keeps vectors by index;
// an RTVector has two, three or four values, the missing ones null.
using System.Collections.Generic;

namespace GameSparks.RT
{
    public struct RTVector
    {
        public readonly float? x, y, z, w;

        public RTVector(float x, float y) : this(x, y, null, null) { }

        public RTVector(float x, float y, float z) : this(x, y, z, null) { }

        public RTVector(float x, float y, float z, float w) : this(x, y, z, (float?)w) { }

        RTVector(float? x, float? y, float? z, float? w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public class RTData
    {
        readonly Dictionary<uint, RTVector> vectors = new Dictionary<uint, RTVector>();

        public RTData SetRTVector(uint index, RTVector value)
        {
            vectors[index] = value;
            return this;
        }

        public RTVector? GetRTVector(uint index) => vectors.TryGetValue(index, out var v) ? v : (RTVector?)null;
    }
}
