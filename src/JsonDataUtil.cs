/*
 * Converts Unity colours, 2D vectors and ComponentAddress values to and from LitJson arrays, with
 * components at the fixed positions given by the index constants. Floats are widened to double
 * when written and read back through a double cast before narrowing to float. Addresses are stored
 * as two ints, module then slot.
 */
using System;
using LitJson;

public class JsonDataUtil {

	public const int kJsonDataUtilColorRed      = 0;
	public const int kJsonDataUtilColorGreen    = 1;
	public const int kJsonDataUtilColorBlue     = 2;
	public const int kJsonDataUtilColorAlpha    = 3;

	public const int kJsonDataUtilVectorX       = 0;
	public const int kJsonDataUtilVectorY       = 1;
	public const int kJsonDataUtilVectorZ       = 2;

	public const int kJsonDataUtilComponentModule = 0;
	public const int kJsonDataUtilComponentSlot = 1;

	/// <summary>
	/// Alpha is dropped. ColorRGBFromJson builds the colour with the three-argument constructor,
	/// which sets alpha to 1, so a colour with alpha 0.5 comes back opaque.
	/// </summary>
	public static JsonData ColorRGBToJson(UnityEngine.Color aColor) 
	{
		JsonData aJsonData = new JsonData();
		aJsonData.SetJsonType(JsonType.Array);
		aJsonData.Add((double)aColor.r);
		aJsonData.Add((double)aColor.g);
		aJsonData.Add((double)aColor.b);
		return aJsonData;
	}

	public static UnityEngine.Color ColorRGBFromJson(JsonData aJsonData)
	{
		// Each element must hold a double; LitJson parses a whole number such as 1 as an int, and
		// the cast then throws.
		double r = (double)aJsonData[0];
		double g = (double)aJsonData[1];
		double b = (double)aJsonData[2];

		UnityEngine.Color aColor = new UnityEngine.Color((float)r, (float)g, (float)b);
		return aColor;
	}

	/// <summary>
	/// The array is set up explicitly and filled in the order r, g, b, a, matching the index
	/// constants.
	/// </summary>
	public static JsonData ColorRGBAToJson(UnityEngine.Color aColor)
	{
		JsonData aJsonData = new JsonData();
		aJsonData.SetJsonType(JsonType.Array);
		aJsonData.Add((double)aColor.r);
		aJsonData.Add((double)aColor.g);
		aJsonData.Add((double)aColor.b);
		aJsonData.Add((double)aColor.a);
		
		return aJsonData;
	}
	
	/// <summary>
	/// Expects four elements in r, g, b, a order; a shorter array throws on indexing.
	/// </summary>
	public static UnityEngine.Color ColorRGBAFromJson(JsonData aJsonData)
	{
		double r = (double)aJsonData[kJsonDataUtilColorRed];
		double g = (double)aJsonData[kJsonDataUtilColorGreen];
		double b = (double)aJsonData[kJsonDataUtilColorBlue];
		double a = (double)aJsonData[kJsonDataUtilColorAlpha];
		
		UnityEngine.Color aColor = new UnityEngine.Color((float)r, (float)g, (float)b, (float)a);
		return aColor;

	}

	public static JsonData Vector2ToJson(UnityEngine.Vector2 vector)
	{
		JsonData data = new JsonData();
		data.SetJsonType(JsonType.Array);

		data.Add((double)vector.x);
		data.Add((double)vector.y);

		return data;
	}

	/// <summary>
	/// Expects at least two double elements, in x, y order, matching Vector2ToJson.
	/// </summary>
	public static UnityEngine.Vector2 Vector2FromJson(JsonData aJsonData)
	{
		double x = (double)aJsonData[kJsonDataUtilVectorX];
		double y = (double)aJsonData[kJsonDataUtilVectorY];

		return new UnityEngine.Vector2((float)x, (float)y);
	}

	/// <summary>
	/// Writes the two int fields, module then slot, at the positions the slot constants read back.
	/// </summary>
	public static JsonData ComponentAddressToJson(ComponentAddress address)
	{
		JsonData data = new JsonData();
		data.SetJsonType(JsonType.Array);

		data.Add(address.module);
		data.Add(address.slot);
		
		return data;
	}
	
	/// <summary>
	/// Both elements must be ints; values written as doubles fail the cast.
	/// </summary>
	public static ComponentAddress ComponentAddressFromJson(JsonData aJsonData)
	{
		int module = (int)aJsonData[kJsonDataUtilComponentModule];
		int component = (int)aJsonData[kJsonDataUtilComponentSlot];
		
		return new ComponentAddress(module, component);
	}
}
