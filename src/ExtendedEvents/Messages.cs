/*
 * Message and command payload types for EventManager, each a MessageInfo subclass whose runtime
 * type selects its listeners. Most set their data once in the constructor through private setters;
 * MoveFourDirectionCommand exposes duration and linkChannel as public fields, and
 * InputControlAllowedMessage exposes allowControl. The four Instruction types carry only
 * numberOfMoves, which EventManager reads to know how many move commands beneath them on the
 * command stack to replay.
 */
using UnityEngine;
using ExtendedEvents;

namespace ExtendedEvents
{
    /// <summary>
    /// FourMoveBox poses its hidden arrow face by rotating -angle about rotationAxis, to preview
    /// the face after a container turn.
    /// </summary>
    public class UpdateSingleDirectionFaceMessage : MessageInfo
    {
        public UpdateSingleDirectionFaceMessage(Vector3 axis, float angle)
        {
            rotationAxis = axis;
            this.angle = angle;
        }

        public Vector3 rotationAxis { get; private set; }
        public float angle { get; private set; }
    }

    /// <summary>
    /// Carries no data; on receipt, FourMoveBox swaps its visible and spare arrow faces.
    /// </summary>
    public class ContainerRotationCompleteMessage : MessageInfo
    {
        public ContainerRotationCompleteMessage()
        {

        }
    }

    public class SwitchContainersMessage : MessageInfo
    {
        public SwitchContainersMessage()
        {

        }
    }

    public class NoRemainingContainersMessage : MessageInfo
    {
        public NoRemainingContainersMessage()
        {

        }
    }

    public class ResetContainerMessage : MessageInfo
    {
        public ResetContainerMessage()
        {

        }
    }

    public class CommandStackClearedMessage : MessageInfo
    {
        public CommandStackClearedMessage()
        {

        }
    }

    public class BeginPlayMessage : MessageInfo
    {
        public BeginPlayMessage()
        {

        }
    }

    /// <summary>
    /// ExecuteTopCommand posts allowControl false before it works on the stack and true afterwards.
    /// </summary>
    public class InputControlAllowedMessage : MessageInfo
    {
        public bool allowControl;
        public InputControlAllowedMessage(bool allowControl)
        {
            this.allowControl = allowControl;
        }
    }

    /// <summary>
    /// FourMoveBox restores its checkpoint moves when toCheckPoint is true and its starting moves
    /// otherwise. A zero rotationAxis leaves the spare face's pose alone; a nonzero one rotates it
    /// by +angle.
    /// </summary>
    public class ResetPuzzleMessage : MessageInfo
    {
        public ResetPuzzleMessage(Vector3 axis, float angle, bool toCheckpoint)
        {
            rotationAxis = axis;
            this.angle = angle;
            toCheckPoint = toCheckpoint;
        }

        public Vector3 rotationAxis { get; private set; }
        public float angle { get; private set; }
        public bool toCheckPoint { get; private set; }
    }

    /// <summary>
    /// Carries no data; on receipt, FourMoveBox redraws both arrow faces from its used-move mask.
    /// </summary>
    public class ResetFourMoverFace : MessageInfo
    {
        public ResetFourMoverFace()
        {

        }
    }

    public class CompletedPuzzleReset : MessageInfo
    {
        public CompletedPuzzleReset(bool toCheckpt = false)
        {
            toCheckpoint = toCheckpt;
        }
        public bool toCheckpoint { get; private set; }
    }

    public class SelectObjectMessage : MessageInfo
    {
        public SelectObjectMessage(GameObject obj)
        {
            selectedObject = obj;
        }
        public GameObject selectedObject { get; private set; }
    }

    public class TutorialCompleteMessage : MessageInfo
    {
        public TutorialCompleteMessage(int puzzleNum)
        {
            puzzleNumber = puzzleNum;
        }
        public int puzzleNumber { get; private set; }
    }

    public class UpdateTipTextMessage : MessageInfo
    {
        public UpdateTipTextMessage()
        {

        }
    }

    public class SolvedPuzzleMessage : MessageInfo
    {
        public SolvedPuzzleMessage()
        {

        }
    }

    public class FadeScreenMessage : MessageInfo
    {
        /// <summary>
        /// The -1 default duration is stored unchanged; this class does not interpret it.
        /// </summary>
        public FadeScreenMessage(bool fadeIn, float duration = -1)
        {
            this.fadeIn = fadeIn;
            this.duration = duration;
        }

        public bool fadeIn { get; private set; }
        public float duration { get; private set; }
    }

    public class ResetColorLightsMessage : MessageInfo
    {
        public ResetColorLightsMessage()
        {

        }
    }

    public class ShakeCameraMessage : MessageInfo
    {
        /// <summary>
        /// All the -1 and false defaults are stored as given; interpreting them is left to the
        /// listener.
        /// </summary>
        public ShakeCameraMessage(float duration = -1, float magnitude = -1, int cycles = -1, bool easeMagnitude = false, bool randShake = false)
        {
            shakeDuration = duration;
            shakeMagnitude = magnitude;
            shakeCycles = cycles;
            easeOutMagnitude = easeMagnitude;
            randomShake = randShake;
        }

        public float shakeDuration { get; private set; }
        public float shakeMagnitude { get; private set; }
        public int shakeCycles { get; private set; }
        public bool easeOutMagnitude { get; private set; }
        public bool randomShake { get; private set; }
    }

    public class SaveDataResetMessage : MessageInfo
    {
        public SaveDataResetMessage(bool doReset = false)
        {
            this.doReset = doReset;
        }

        public bool doReset { get; private set; }
    }

    /// <summary>
    /// ExecuteStack does not count this entry toward LevelManager.moveCount when it discards it.
    /// </summary>
    public class RotateContainerCommand : MessageInfo
    {
        public RotateContainerCommand(Vector3 axis, float angle, float duration = 0)
        {
            rotationAxis = axis;
            this.angle = angle;
            this.duration = duration;
        }

        public Vector3 rotationAxis { get; private set; }
        public float angle { get; private set; }
        public float duration { get; private set; }
    }

    public class MoveLinkedCommand : MessageInfo
    {
        public MoveLinkedCommand(int channel, float duration = 0)
        {
            linkChannel = channel;
            this.duration = duration;
        }

        public int linkChannel { get; private set; }
        public float duration { get; private set; }
    }

    /// <summary>
    /// With numberOfMoves above zero, ExecuteTopCommand replays that many SingleMoveCommand entries
    /// beneath it. With zero, it is handled as an ordinary entry.
    /// </summary>
    public class MoveLinkedInstruction : MessageInfo
    {
        public MoveLinkedInstruction(int moves)
        {
            numberOfMoves = moves;
        }

        public int numberOfMoves { get; private set; }
    }

   public class InverseMoveLinkedCommand : MessageInfo
    {
        public InverseMoveLinkedCommand(int ID, int channel, float duration = 0)
        {
            linkChannel = channel;
            this.duration = duration;
        }

        public int EntityID { get; private set; }
        public int linkChannel { get; private set; }
        public float duration { get; private set; }
    }

    public class MovePlayerCommand : MessageInfo
    {
        public MovePlayerCommand(Vector3 direction, float duration = 0)
        {
            this.direction = direction;
            this.duration = duration;
        }

        public Vector3 direction { get; private set; }
        public float duration { get; private set; }
    }

    public class ToggleBlockCommand : MessageInfo
    {
        public ToggleBlockCommand(int channel)
        {
            linkChannel = channel;
        }

        public int linkChannel { get; private set; }
    }

   /// <summary>
   /// A zero duration marks a player-requested move. FourMoveBox treats a nonzero duration as an
   /// undo replay and moves the box the opposite way over that time. boxID holds a GameObject
   /// instance ID.
   /// </summary>
   public class MoveFourDirectionCommand : MessageInfo
    {
        public MoveFourDirectionCommand(Vector3 direction, int ID,int linkChannel,float duration = 0)
        {
            this.direction = direction;
            this.boxID = ID;
            this.duration = duration;
            this.linkChannel = linkChannel;
        }

        public float duration;
        public Vector3 direction { get; private set; }
        public int boxID { get; private set; }
        public int linkChannel;
    }

    public class PushBlockCommand : MessageInfo
    {
        public PushBlockCommand(int ID, int channel = 0)
        {
            this.ID = ID;
            this.linkChannel = channel;
        }

        public int ID { get; private set; }
        public int linkChannel { get; private set; }
    }

    /// <summary>
    /// ExecuteTopCommand replays numberOfMoves SingleMoveCommand entries beneath it through
    /// ExecutePushBackMoves.
    /// </summary>
    public class PushBackInstruction : MessageInfo
    {
        public PushBackInstruction(int moves)
        {
            numberOfMoves = moves;
        }

        public int numberOfMoves { get; private set; }
    }

    /// <summary>
    /// numberOfMoves counts the SingleMoveCommand entries beneath it, which are replayed through
    /// ExecuteLinkedPushBacks.
    /// </summary>
    public class LinkedPushBackInstruction : MessageInfo
    {
        public LinkedPushBackInstruction(int numberOfPushes)
        {
            numberOfMoves = numberOfPushes;
        }
        public int numberOfMoves { get; private set; }
    }

    /// <summary>
    /// During replay, duration is also the pause before the next move, plus 0.05 s. linkChannel
    /// defaults to -1.
    /// </summary>
    public class SingleMoveCommand : MessageInfo
    {
        public SingleMoveCommand(int ID, Vector3 direction, float duration, int linkChannel = -1)
        {
            this.ID = ID;
            this.direction = direction;
            this.duration = duration;
            this.linkChannel = linkChannel;
        }

        public int ID { get; private set; }
        public Vector3 direction { get; private set; }
        public float duration { get; private set; }
        public int linkChannel { get; private set; }
    }

    /// <summary>
    /// ExecuteTopCommand replays numberOfMoves MoveFourDirectionCommand entries beneath it.
    /// </summary>
    public class MoveLinkedFourInstruction : MessageInfo
    {
        public MoveLinkedFourInstruction(int moves)
        {
            numberOfMoves = moves;
        }

        public int numberOfMoves { get; private set; }
    }
}
