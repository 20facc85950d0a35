/*
 * Converts behavior node types between the enum and the string names used in JSON. One dictionary
 * serves both directions. A string is looked up directly and falls back to Unknown. An enum value
 * is found by a linear search over the dictionary's values. StringToEnum is only another name for
 * JsonStringToEnum.
 */
using System.Collections.Generic;
using System.Linq;

public static class BehaviorNodeTypes
{
	public enum BehaviorNodeType
	{
		Unknown,
		Anim,
		FileAudio,
		Counter,
		EyeLight,
		ServoLED,
		Meccabrain,
		OutputMotor,
		OutputServo,
		Servo,
		Timer,
		MeccabrainTrigger,
		VoiceTrigger,
		ButtonTrigger,
		ComboNode,
		BehaviorFile,
		TimeOfDay,
		OutputText
	}

    // Maps the JSON string form of each node type to its enum value.
    private static Dictionary<string, BehaviorNodeType> JsonToEnum = new Dictionary<string, BehaviorNodeType>{
        {"Unknown", BehaviorNodeType.Unknown},
        {"Anim", BehaviorNodeType.Anim},
        {"FileAudio", BehaviorNodeType.FileAudio},
        {"Counter", BehaviorNodeType.Counter},
        {"EyeLight", BehaviorNodeType.EyeLight},
        {"ServoLED", BehaviorNodeType.ServoLED},
        {"Meccabrain", BehaviorNodeType.Meccabrain},
        {"OutputMotor", BehaviorNodeType.OutputMotor},
        {"OutputServo", BehaviorNodeType.OutputServo},
        {"Servo", BehaviorNodeType.Servo},
        {"Timer", BehaviorNodeType.Timer},
        {"MeccabrainTrigger", BehaviorNodeType.MeccabrainTrigger},
        {"VoiceTrigger", BehaviorNodeType.VoiceTrigger},
        {"ButtonTrigger", BehaviorNodeType.ButtonTrigger},
        {"ComboNode", BehaviorNodeType.ComboNode},
        {"BehaviorFile", BehaviorNodeType.BehaviorFile},
        {"TimeOfDay", BehaviorNodeType.TimeOfDay},
        {"OutputText", BehaviorNodeType.OutputText}
    };

    public static BehaviorNodeType StringToEnum(string tagString)
    {
        return JsonStringToEnum(tagString);
    }

    /// <summary>
    /// The lookup uses the default case-sensitive comparer, so "anim" returns Unknown. The argument
    /// must not be null, because Dictionary.ContainsKey throws ArgumentNullException on a null key.
    /// </summary>
    public static BehaviorNodeType JsonStringToEnum(string aJsonString)
    {
        BehaviorNodeType enumValue = BehaviorNodeType.Unknown;
        if(JsonToEnum.ContainsKey(aJsonString))
        {
            enumValue = JsonToEnum[aJsonString];
        }

        return enumValue;
    }

    /// <summary>
    /// Returns the JSON name for a node type, or "Unknown" when the value has no name.
    /// </summary>
    public static string EnumToJsonString(BehaviorNodeType aNodeType)
    {
        string resultString = "Unknown";

        // Validate that the enum has a defined mapping to string.
        if (!System.Enum.IsDefined(typeof(BehaviorNodeType), aNodeType))
        {
            aNodeType = BehaviorNodeType.Unknown;
        }

        // This gets the string human readable enum.
        // Also watch out for nulls.
        string jsonStringValue = JsonToEnum.Where(kvp => kvp.Value == aNodeType).Select(kvp => kvp.Key).FirstOrDefault();
        // FirstOrDefault yields null when no entry holds the value, and the "Unknown" default then
        // stays.
        if (jsonStringValue != null)
        {
            resultString = jsonStringValue;
        }

        return resultString;
    }
}
