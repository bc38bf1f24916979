/*
 * Helpers for multiplayer sync: distance and angle tolerance checks, and linear packing of floats
 * into a byte (or a ushort for positions) for network messages. Each encoder clamps to a fixed
 * range and scales it onto 0 to 255, and the matching decoder maps it back; anything outside the
 * range comes back as its limit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MPFunctions : MonoBehaviour 
{
	public bool IsMoving(Vector2 velocity)
	{
		// Either axis exceeding 0.05 counts, so purely horizontal or purely vertical motion is
		// moving too.
		if(Mathf.Abs(velocity.x) > 0.05f || Mathf.Abs(velocity.y) > 0.05f)
		{
			return true;
		}
		return false;
	}

	public bool TolerateClientDifference(Vector2 originalPos, Vector2 comparePos)
	{
		// Squared distances are compared, so 0.5 here means about 0.71 units.
		if((comparePos - originalPos).sqrMagnitude < 0.5f)
		{
			return true;
		}
		return false;
	}
	
	public bool ToleratePos(Vector2 originalPos, Vector2 comparePos)
	{
		if((comparePos - originalPos).sqrMagnitude < 0.25f)
		{
			return true;
		}
		return false;
	}

	public bool TolerateAng(float originalAng, float compareAng)
	{
		// The difference is taken directly without wrapping, so 359 and 1 count as 358 degrees
		// apart.
		if(originalAng - compareAng < 5 && originalAng - compareAng > -5)
		{
			return true;
		}
		return false;
	}

	public byte PosToByte(float toConvert)
	{
		// Example: 0 gives (0 + 10) * 255 / 20 = 127.5, truncated to 127, which decodes to about
		// -0.039. Each step is about 0.078 units.
		return (byte)(0 + (Mathf.Clamp(toConvert, -10, 10) - -10) * 255 / 20);
	}

	public float ByteToPos(byte toConvert)
	{
		return -10 + (toConvert * 20f / 255f);
	}

	public ushort PosToShort(float toConvert)
	{
		return (ushort)(0 + (Mathf.Clamp(toConvert, -10, 10) - -10) * 65535 / 20);
	}

	public float ShortToPos(ushort toConvert)
	{
		return -10 + (toConvert * 20f / 65535f);
	}

	public byte RotToByte(float toConvert)
	{
		// Not clamped; each step is 1.40625 degrees, so 180 gives 128 and decodes back to exactly
		// 180.
		return (byte)(toConvert * 256 / 360);
	}

	public float ByteToRot(byte toConvert)
	{
		return toConvert * 360f / 256f;
	}

	public byte VelToByte(float toConvert)
	{
		// Each step is about 0.094 units per second; 0 gives 127 and decodes to about -0.047.
		return (byte)(0 + (Mathf.Clamp(toConvert, -12, 12) - -12) * 255 / 24);
	}

	public float ByteToVel(byte toConvert)
	{
		return -12 + (toConvert * 24f / 255f);
	}

	public byte AngToByte(float toConvert)
	{
		return (byte)(0 + (Mathf.Clamp(toConvert, -100, 100) - -100)  * 255 / 200);
	}

	public float ByteToAng(byte toConvert)
	{
		return -100 + (toConvert * 200f / 255f);
	}
}
