/*
 * Declares the enums, interfaces, delegates and plain structs that code in several namespaces
 * shares. Nothing here holds logic, only signatures, named constants and fields. Enum members
 * without an explicit number take the previous value plus one, starting at zero, so inserting or
 * reordering members shifts the integers behind them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;



public interface IGame {
void pauseGame();
void resumeGame();
}
public interface IGameController {
 IGame getGame();
}
/// <summary>
/// NONE is 0, so an unassigned COMPONENT field reads as NONE.
/// </summary>
public enum COMPONENT {
NONE,
SERVO,
LED,
ROLLER
}
/// <summary>
/// A default ServoComparison has angle 0 and operation higher, because higher is the zero member of
/// LogicOp.
/// </summary>
public struct ServoComparison {
public int angle;
public LogicOp operation;
}
public delegate void ValueChangedMethod(ListBox aListBox);
public enum LogicOp {
higher,
less
}
public delegate void OnOpenCloseMethod(ListBox aListBox, bool open);
namespace Swrve
{
public interface ISwrvePushNotificationListener {
void OnNotificationReceived(Dictionary<string,object> notificationJson);
void OnOpenedFromPushNotification(Dictionary<string,object> notificationJson);
}
public interface ISwrveStorage {
/// <summary>
/// userId defaults to null in each storage method, so callers may omit it.
/// </summary>
void Save(string tag, string data, string userId = null);
string Load(string tag, string userId = null);
void Remove(string tag, string userId = null);
void SetSecureFailedListener(Action callback);
void SaveSecure(string tag, string data, string userId = null);
string LoadSecure(string tag, string userId = null);
}
public enum Stack
{
US,
EU
}
}
namespace Swrve.Device
{
public interface ICarrierInfo {
string GetName();
string GetIsoCountryCode();
string GetCarrierCode();
}
}
namespace Swrve.Helpers
{
public enum WwwDeducedError
{
NoError, 
NetworkError, 
ApplicationErrorHeader, 
ApplicationErrorBody,
}
}
namespace Swrve.IAP
{
public interface IapReceipt {
string GetBase64EncodedReceipt();
}
}
namespace Swrve.Input{
public interface IInputManager {
bool GetMouseButtonUp(int buttonId);
bool GetMouseButtonDown(int buttonId);
Vector3 GetMousePosition();
}
}
namespace Swrve.Messaging
{
public interface ISwrveCustomButtonListener {
void OnAction(string customAction);
}
public interface ISwrveInstallButtonListener {
bool OnAction(string appStoreUrl);
}
public interface ISwrveMessageAnimator {
void InitMessage(SwrveMessageFormat format);
void AnimateMessage(SwrveMessageFormat format);
void AnimateButton(SwrveButton button);
void AnimateButtonPressed(SwrveButton button);
bool IsMessageDismissed(SwrveMessageFormat format);
}
public interface ISwrveMessageListener {
void OnShow(SwrveMessageFormat format);
void OnShowing(SwrveMessageFormat format);
void OnDismiss(SwrveMessageFormat format);
}
public interface ISwrveTriggeredMessageListener {
void OnMessageTriggered(SwrveMessage message);
void DismissCurrentMessage();
}
public enum SwrveActionType
{
Install,
Dismiss,
Custom
}
public enum SwrveOrientation
{
Portrait,
Landscape,
Both
}
}
namespace Swrve.REST
{
public interface IRESTClient {
/// <summary>
/// Both methods return an IEnumerator rather than the response, so results reach the caller only
/// through the listener argument, and the methods fit Unity's coroutine runner.
/// </summary>
System.Collections.IEnumerator Get(string url, Action<RESTResponse> listener);
System.Collections.IEnumerator Post(string url, byte[] encodedData, Dictionary<string,string> headers, Action<RESTResponse> listener);
}
}
namespace RootMotion.FinalIK
{
[Serializable]
public enum FullBodyBipedChain
{
LeftArm,
RightArm,
LeftLeg,
RightLeg
}
[Serializable]
public enum FullBodyBipedEffector
{
Body,
LeftShoulder,
RightShoulder,
LeftThigh,
RightThigh,
LeftHand,
RightHand,
LeftFoot,
RightFoot
}
}
namespace AnimationOrTween
{
public enum Direction
{
/// <summary>
/// Reverse is fixed at -1, so Toggle follows as 0 and Forward as 1.
/// </summary>
Reverse = -1,
Toggle,
Forward,
}
public enum DisableCondition
{
/// <summary>
/// Same numbering as Direction: DisableAfterReverse is -1, DoNotDisable is 0 and
/// DisableAfterForward is 1.
/// </summary>
DisableAfterReverse = -1,
DoNotDisable,
DisableAfterForward,
}
public enum EnableCondition
{
DoNothing,
EnableThenPlay,
IgnoreDisabledState,
}
public enum Trigger
{
/// <summary>
/// Values run from OnClick at 0 to OnSelectFalse at 13 in declaration order.
/// </summary>
OnClick,
OnHover,
OnPress,
OnHoverTrue,
OnHoverFalse,
OnPressTrue,
OnPressFalse,
OnActivate,
OnActivateTrue,
OnActivateFalse,
OnDoubleClick,
OnSelect,
OnSelectTrue,
OnSelectFalse,
}
}
namespace I2.Loc
{
/// <summary>
/// Backed by a byte. AutoTranslated_All is 255 with every bit set, so masking it with Normal (1) or
/// Touch (2) returns that flag; for example, 255 &amp; 2 is 2.
/// </summary>
public enum TranslationFlag : byte
{
AutoTranslated_Normal      = 1,
AutoTranslated_Touch       = 2,
AutoTranslated_All         = 255,
}
public enum eSpreadsheetUpdateMode
{
None,
Replace,
Merge,
AddNewTerms
}
public enum eTermType
{
Text,
Font,
Texture,
AudioClip,
GameObject,
Sprite,
Material,
UIAtlas,
UIFont,
Object,
}
/// <summary>
/// Copying this struct copies the array references, so the copies share the same
/// TargetLanguagesCode and Results arrays.
/// </summary>
public struct TranslationRequest
{
public string Term;
public string Text;
public string LanguageCode;
public string[] TargetLanguagesCode;
public string[] Results;
}
}
namespace I2.Loc.SimpleJSON
{
public enum JSONBinaryTag
{
/// <summary>
/// Each tag is numbered explicitly from 1, so reordering members does not change their values.
/// </summary>
Array         = 1,
Class         = 2,
Value         = 3,
IntValue      = 4,
DoubleValue   = 5,
BoolValue     = 6,
FloatValue    = 7,
}
}
namespace Helpshift {
public interface IWorkerMethodDispacther {
        void resolveAndCallApi(string methodIdentifier, string api, object[] args);
    }
public interface IDexLoaderListener {
        void onDexLoaded();
    }
}
namespace Belrevel.FileSystem {
  /// <summary>
  /// Values are sequential, not bit flags: READ is 0, WRITE 1, READWRITE 2 and CREATE 3, so READ |
  /// WRITE gives 1, not READWRITE.
  /// </summary>
  public enum AccessMode {
    READ,
    WRITE,
    READWRITE,
    CREATE
  }
  //Defines the service contract for the IOManager.
  public interface IFileSystem {
    void Initialize();
    IFile Create(string filePath, string fileName, Type fileType);
    void Delete(string filePath, string fileName);
    IFile Open(string filePath, string fileName, Type fileType, AccessMode accessMode);
    void Rename(string filePath, string oldName, string newName, Type fileType);
    string[] List(string filePath, Type fileType);
    void Close(IFile file);
    bool Exists(string filePath, string fileName);
  }
  //Base interface for showing the structure of a file to be passed in and out of the filemanager.
  public interface IFile {
    void Open(string filePathIn, string fileNameIn, AccessMode accessMode);
    void Close();
    void Write(object input, int offset = 0);
    object Read(int offset, int length);
    int Length { get; }
    string FileName { get; }
  }
}
namespace HTTP.Zlib 
{
internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }
public enum CompressionLevel
{
/// <summary>
/// Each level has two names for one value; for example, DEFAULT and LEVEL6_DEFAULT are both 6, so
/// they compare equal and ToString may return either name.
/// </summary>
NONE          = 0,
LEVEL0_NONE   = 0,
BEST_SPEED     = 1,
LEVEL1_BEST_SPEED = 1,
LEVEL2 = 2,
LEVEL3 = 3,
LEVEL4 = 4,
LEVEL5 = 5,
DEFAULT       = 6,
LEVEL6_DEFAULT = 6,
LEVEL7 = 7,
LEVEL8 = 8,
BEST_COMPRESSION = 9,
LEVEL9_BEST_COMPRESSION = 9,
}
public enum CompressionMode
{
Compress = 0,
Decompress = 1,
}
public enum CompressionStrategy
{
DEFAULT  = 0,
FILTERED = 1,
HUFFMAN_ONLY = 2,
}
public static class ZlibConstants
{
/// <summary>
/// Flush modes rise from no flush at 0 to finishing the stream at 4.
/// </summary>
public const int Z_NO_FLUSH = 0;
public const int Z_PARTIAL_FLUSH = 1;
public const int Z_SYNC_FLUSH = 2;
public const int Z_FULL_FLUSH = 3;
public const int Z_FINISH = 4;
public const int WINDOW_BITS_MAX = 15; // 32K LZ77 window
public const int WINDOW_BITS_DEFAULT = 15;

/// <summary>
/// Status codes follow zlib: 0 and positive values report progress, and negative values report
/// errors.
/// </summary>
public const int Z_OK = 0;
public const int Z_STREAM_END = 1;
public const int Z_NEED_DICT = 2;
public const int Z_STREAM_ERROR = -2;
public const int Z_DATA_ERROR = -3;
public const int Z_BUF_ERROR = -5;
}
}
namespace FFmpeg.AutoGen {
  public struct size_t {
    public uint value;
  }
}
internal class eu
{
}
public interface IMeccaBrain
{
bool BlueBtn {get;set;}
bool GreenBtn {get;set;}
bool RedBtn {get;set;}
bool YellowBtn {get;set;}
}
internal struct SwrveABCDStruct
{
public uint A, B, C, D;
}
public interface ISwrveAssetController
{
/// <summary>
/// A HashSet holds each asset name once and answers membership tests without regard to order.
/// </summary>
HashSet<string> GetAssetsOnDisk ();
bool IsAssetInCache (string asset);
}
/// <summary>
/// Values are set explicitly in this enum and the two below, so each member keeps its number
/// regardless of order.
/// </summary>
public enum UIUserNotificationActionBehavior
{
UIUserNotificationActionBehaviorDefault = 0,
UIUserNotificationActionBehaviorTextInput = 1,
}
public enum UIUserNotificationActionContext
{
UIUserNotificationActionContextDefault = 0,
UIUserNotificationActionContextMinimal = 1,
}
public enum UIUserNotificationActivationMode
{
UIUserNotificationActivationModeForeground = 0,
UIUserNotificationActivationModeBackground = 1,
}
/// <summary>
/// ExecuteInEditMode makes Unity run this MonoBehaviour's callbacks in the editor as well as in
/// play mode; the class declares no members of its own.
/// </summary>
[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour
{
}
