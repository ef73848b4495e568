/*
 * Extension methods that store Unity vectors in RTData slots as RTVector values and read them back
 * as nullable Unity vectors. The setters return the same data object, so several calls chain. The
 * getters return null when the index holds no vector.
 */
using GameSparks.RT;

public static class RTDataExtensions
{
	public static GameSparks.RT.RTData SetVector2(this GameSparks.RT.RTData data, uint index, UnityEngine.Vector2 vector2)
	{
		data.SetRTVector(index, new GameSparks.RT.RTVector(vector2.x, vector2.y));
		return data;
	}

	public static UnityEngine.Vector2? GetVector2(this GameSparks.RT.RTData data, uint index)
	{
		// Only x and y are read here, so any z or w stored at this index is ignored.
		if (data.GetRTVector(index).HasValue)
		{
			GameSparks.RT.RTVector v = data.GetRTVector(index).Value;
			return new UnityEngine.Vector2(v.x.Value, v.y.Value);
		}
		return null;
	}

	public static GameSparks.RT.RTData SetVector3(this GameSparks.RT.RTData data, uint index, UnityEngine.Vector3 vector3)
	{
		data.SetRTVector(index, new GameSparks.RT.RTVector(vector3.x, vector3.y, vector3.z));
		return data;
	}

	public static UnityEngine.Vector3? GetVector3(this GameSparks.RT.RTData data, uint index)
	{
		if (data.GetRTVector(index).HasValue)
		{
			GameSparks.RT.RTVector v = data.GetRTVector(index).Value;
			// A vector without z at this index yields null rather than a Vector3 with z set to 0.
			if (v.z.HasValue)
			{
				return new UnityEngine.Vector3(v.x.Value, v.y.Value, v.z.Value);
			}
			else
			{
				return null;
			}

		}
		return null;
	}

	public static GameSparks.RT.RTData SetVector4(this GameSparks.RT.RTData data, uint index, UnityEngine.Vector4 vector4)
	{
		data.SetRTVector(index, new GameSparks.RT.RTVector(vector4.x, vector4.y, vector4.z, vector4.w));
		return data;
	}

	public static UnityEngine.Vector4? GetVector4(this GameSparks.RT.RTData data, uint index)
	{
		if (data.GetRTVector(index).HasValue)
		{
			GameSparks.RT.RTVector v = data.GetRTVector(index).Value;
			// A vector lacking w yields null rather than a Vector4 with w set to 0.
			if (v.w.HasValue)
			{
				return new UnityEngine.Vector4(v.x.Value, v.y.Value, v.z.Value, v.w.Value);
			}
			else
			{
				return null;
			}
		}
		return null;
	}
}
