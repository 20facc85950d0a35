/*
 * Rebuilds one saved node as a scene object by reading its node-type string and handing the whole
 * JSON object to that type's own factory. BehaviorNode.JsonImport calls it for a node saved under
 * an else link, so nested saved nodes are rebuilt through here too.
 */
using UnityEngine;

/// <summary>
/// Node Factory Clas.
/// </summary>
public class BehaviorNodeBuilder
{
    /// <summary>
    /// aJsonData must hold the node-type string under BehaviorNode.kBuildBehaviorNodeType; the rest
    /// of the object is passed on for the chosen factory to read.
    /// </summary>
    public static GameObject FactoryFromJson(LitJson.JsonData aJsonData)
    {
        // Stays null for any type with no case below, such as Unknown or BehaviorFile, and the
        // caller then gets null.
        GameObject b = null;

        switch (BehaviorNodeTypes.JsonStringToEnum((string)aJsonData[BehaviorNode.kBuildBehaviorNodeType]))
        {
            // Audio nodes share the animation factory: it builds a node with the Anim file type,
            // then JsonImport restores the saved node type and file type from the data.
            case BehaviorNodeTypes.BehaviorNodeType.Anim:
            case BehaviorNodeTypes.BehaviorNodeType.FileAudio:
                b = BehaviorNodeAnim.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.Counter:
                b = CreateCounter.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.EyeLight:
                b = CreateEyeLight.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.Meccabrain:
                b = CreateMecaBrain.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger:
                b = TriggerMeccaBrain.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger:
                b = TriggerVoice.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.OutputMotor:
                b = OutputMotor.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.OutputServo:
                b = OutputServo.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.Servo:
                b = TriggerServo.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.ServoLED:
                b = CreateLedServo.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.Timer:
                b = CreateTimerEditor.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger:
                b = TriggerButton.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.TimeOfDay:
                b = CreateTimeOfDayEditor.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.OutputText:
                b = TextNode.FactoryFromJson(aJsonData);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.ComboNode:
                b = ComboNode.FactoryFromJson(aJsonData);
                break;
        }

        return b;
    }
}
