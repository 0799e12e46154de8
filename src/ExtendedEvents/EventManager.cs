/*
 * A singleton MonoBehaviour routes typed messages to listeners keyed by message type, either at
 * once through PostMessage, one per frame through QueueEvent and Update, or later through a
 * command stack. RegisterListener wraps each typed callback in an untyped lambda, adds it to a
 * per-type UnityEvent, and stores the wrapper under the original delegate so RemoveListener can
 * find it. ExecuteTopCommand pops and dispatches the top entry, or replays the run of move
 * commands under an instruction entry, and turns input off and back on around the work.
 * ExecuteStack discards the whole stack and adjusts LevelManager.moveCount. All static entry
 * points read instance, so Awake must run before they are called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

namespace ExtendedEvents
{
    public class EventManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first EventManager to wake; any later copy destroys its GameObject.
        /// </summary>
        public static EventManager instance;

        /// <summary>
        /// Maps a message type to the event fired for it. The lookup matches the exact type with no
        /// walk up the class hierarchy, so listeners for a base type do not hear subclass messages.
        /// </summary>
        Dictionary<System.Type, UnityEventWrapper<MessageInfo>> typeLookup = new Dictionary<System.Type, UnityEventWrapper<MessageInfo>>();
        /// <summary>
        /// Maps the caller's delegate to the wrapping lambda that was added to the event, so the
        /// same wrapper can be detached later. Delegate equality decides the key, so the same
        /// method on the same target maps to one entry.
        /// </summary>
        Dictionary<System.Delegate, UnityAction<MessageInfo>> delegateLookup = new Dictionary<System.Delegate, UnityAction<MessageInfo>>();
        /// <summary>
        /// Messages waiting for Update, dispatched in first-in first-out order.
        /// </summary>
        Queue<MessageInfo> m_EventQueue = new Queue<MessageInfo>();
        /// <summary>
        /// Undo-style entries, popped latest first. An instruction entry whose numberOfMoves is
        /// above zero expects that many matching move commands directly beneath it.
        /// </summary>
        Stack<MessageInfo> m_CommandStack = new Stack<MessageInfo>();

        void Awake()
        {
            Debug.Log("Initializing EventManager");
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(this.gameObject);
            }

            // Reading Count only tests the queue; if that throws, a fresh queue replaces it.
            try
            {
                int queueCount = m_EventQueue.Count;
            }
            catch (System.NullReferenceException)
            {
                m_EventQueue = new Queue<MessageInfo>();
            }
            instance.isStackClearing = false;
        }

        public static void RegisterListener<T>(UnityAction<T> callback) where T : MessageInfo
        {
            if(instance == null)
            {
                return;
            }
            // The wrapper casts back to T; the type-keyed lookup means only messages registered
            // under typeof(T) reach it.
            UnityAction<MessageInfo> temp = (e) => { callback((T)e); };
            UnityEventWrapper<MessageInfo> tempWrapper = null;

            // The first listener for a type creates its event; both branches then add the wrapper
            // and record it for removal.
            if (!instance.typeLookup.TryGetValue(typeof(T), out tempWrapper))
            {
                instance.typeLookup[typeof(T)] = new UnityEventWrapper<MessageInfo>();
                instance.typeLookup[typeof(T)].AddListener(temp);
                instance.delegateLookup[callback] = temp;
            }
            else
            {
                instance.typeLookup[typeof(T)].AddListener(temp);
                instance.delegateLookup[callback] = temp;
            }

        }

        /// <summary>
        /// Fires every listener for typeof(T) synchronously. T is the compile-time type, so a
        /// message held in a MessageInfo variable goes to MessageInfo listeners, not to its
        /// subclass's. With no listeners the message is dropped.
        /// </summary>
        public static void PostMessage<T>(T message) where T: MessageInfo
        {
            if (!instance.typeLookup.ContainsKey(typeof(T)))
            {
                return;
            }
            instance.typeLookup[typeof(T)].Invoke(message);
        }

        /// <summary>
        /// The callback must have been registered earlier, because the delegateLookup indexer
        /// throws KeyNotFoundException for an unknown key.
        /// </summary>
        public static void RemoveListener<T>(UnityAction<T> callback) where T : MessageInfo
        {
            if (!instance.typeLookup.ContainsKey(typeof(T)))
            {
                Debug.Log("typeLookup does not contain " + typeof(T));
                return;
            }
            instance.typeLookup[typeof(T)].RemoveListener(instance.delegateLookup[callback]);
            instance.delegateLookup.Remove(callback);
        }

        /// <summary>
        /// The message argument only fixes T. delegateLookup entries for the removed callbacks are
        /// left in place.
        /// </summary>
        public static void RemoveAllListeners<T>(T message) where T: MessageInfo
        {
            if (!instance.typeLookup.ContainsKey(typeof(T)))
            {
                Debug.Log("typeLookup does not contain " + typeof(T));
                return;
            }
            instance.typeLookup[typeof(T)].RemoveAllListeners();
        }

        /// <summary>
        /// Defers dispatch to Update; whether anything listens is checked only when the message is
        /// dequeued.
        /// </summary>
        public static void QueueEvent<T>(T message) where T: MessageInfo
        {
            instance.m_EventQueue.Enqueue(message);
        }

        /// <summary>
        /// Dispatches at most one queued message per frame, using its runtime type, so a backlog of
        /// 3 messages takes 3 frames to clear. A throwing listener is logged and the message is not
        /// retried.
        /// </summary>
        void Update()
        {
            try
            {
                if (instance.m_EventQueue.Count > 0)
                {
                    MessageInfo tempMessage = m_EventQueue.Dequeue();

                    if (!instance.typeLookup.ContainsKey(tempMessage.GetType()))
                    {
                        Debug.Log("typeLookup does not contain " + tempMessage.GetType());
                    }
                    else
                    {
                        try
                        {
                            // Exceptions thrown by listeners are logged so one bad handler
                            // cannot stop the queue.
                            instance.typeLookup[tempMessage.GetType()].Invoke(tempMessage);
                        }
                        catch(Exception e)
                        {
                            Debug.LogException(e);
                        }
                      
                    }
                }
            }
            catch (System.NullReferenceException)
            {
                Debug.Log("Why on Earth would this be null?");
                m_EventQueue = new Queue<MessageInfo>();
            }

        }

        /// <summary>
        /// Pushes an entry for later undo; nothing is dispatched now.
        /// </summary>
        public static void AddToStack<T>(T message) where T:MessageInfo
        {
            instance.m_CommandStack.Push(message);
        }

        public static void ClearCommandStack()
        {
            instance.m_CommandStack.Clear();
        }
  
        /// <summary>
        /// FourMoveBox calls this when a requested move is refused or fails. Throws
        /// InvalidOperationException on an empty stack.
        /// </summary>
        public static void PopBadCommand()
        {
            instance.m_CommandStack.Pop();
        }

        /// <summary>
        /// Read-only view of the command stack size; the setter does nothing.
        /// </summary>
        public int stackCount { get { return m_CommandStack.Count; } private set { } }
        /// <summary>
        /// Set while ExecuteTopCommand or ExecuteStack runs. Both return at once if it is already
        /// set, so only one of them works on the stack at a time.
        /// </summary>
        public bool isStackClearing { get; private set; }

        /// <summary>
        /// Undoes one step. After the busy flag is set, every return path posts allowControl true
        /// and clears the flag. It must be started with StartCoroutine, because the linked cases
        /// wait on nested coroutines.
        /// </summary>
        public static IEnumerator ExecuteTopCommand()
        {
            if (instance.isStackClearing)
            {
                yield break;
            }
            instance.isStackClearing = true;
            PostMessage(new InputControlAllowedMessage(false));

            // An empty stack still sends the off/on input pair.
            if (instance.m_CommandStack.Count < 1)
            {
                PostMessage(new InputControlAllowedMessage(true));
                instance.isStackClearing = false;
                yield break;
            }
            

            // An instruction whose numberOfMoves is 0 skips these branches and is popped and
            // dispatched below like any ordinary entry.
            if (instance.m_CommandStack.Peek() is MoveLinkedInstruction)
            {
                //There is a move to be followed by the linked move on the next command
                MoveLinkedInstruction tempCommand = (MoveLinkedInstruction)instance.m_CommandStack.Peek();
                if (tempCommand.numberOfMoves > 0)
                {
                    instance.m_CommandStack.Pop();
                    // Input returns only after every covered move has finished.
                    yield return instance.StartCoroutine(ExecuteLinkedMoves(tempCommand.numberOfMoves));
                    PostMessage(new InputControlAllowedMessage(true));
                    instance.isStackClearing = false;
                    yield break;
                }
            }

            if (instance.m_CommandStack.Peek() is MoveLinkedFourInstruction)
            {
                //There is a four-direction move to be followed by the linked four-direction moves
                MoveLinkedFourInstruction tempCommand = (MoveLinkedFourInstruction)instance.m_CommandStack.Peek();
                if (tempCommand.numberOfMoves > 0)
                {
                    instance.m_CommandStack.Pop();
                    yield return instance.StartCoroutine(ExecuteLinkedFourMoves(tempCommand.numberOfMoves));
                    PostMessage(new InputControlAllowedMessage(true));
                    instance.isStackClearing = false;
                    yield break;
                }
            }

            if (instance.m_CommandStack.Peek() is PushBackInstruction)
            {
                //There is a move to be followed by the linked pushback movement
                PushBackInstruction tempCommand = (PushBackInstruction)instance.m_CommandStack.Peek();
                if (tempCommand.numberOfMoves > 0)
                {
                    instance.m_CommandStack.Pop();
                    yield return instance.StartCoroutine(ExecutePushBackMoves(tempCommand.numberOfMoves));
                    PostMessage(new InputControlAllowedMessage(true));
                    instance.isStackClearing = false;
                    yield break;
                }
            }

            if (instance.m_CommandStack.Peek() is LinkedPushBackInstruction)
            {
                //There is a move to be followed by the linked pushback movement
                LinkedPushBackInstruction tempCommand = (LinkedPushBackInstruction)instance.m_CommandStack.Peek();
                if (tempCommand.numberOfMoves > 0)
                {
                    instance.m_CommandStack.Pop();
                    yield return instance.StartCoroutine(ExecuteLinkedPushBacks(tempCommand.numberOfMoves));
                    PostMessage(new InputControlAllowedMessage(true));
                    instance.isStackClearing = false;
                    yield break;
                }
            }

            // Ordinary entry: it is dispatched by runtime type, or dropped if nothing listens.
            MessageInfo temp = instance.m_CommandStack.Pop();

            if (!instance.typeLookup.ContainsKey(temp.GetType()))
            {
            }
            else
            {
                instance.typeLookup[temp.GetType()].Invoke(temp);
            }

            PostMessage(new InputControlAllowedMessage(true));
            instance.isStackClearing = false;
            yield return null;
        }

        /// <summary>
        /// Pops and dispatches numberOfMoves SingleMoveCommand entries, waiting each entry's
        /// duration plus 0.05 s before the next. For example, 2 moves of 0.2 s take about 0.5 s. If
        /// a different entry type is on top, the loop stops early and leaves the rest.
        /// </summary>
        public static IEnumerator ExecuteLinkedMoves(int numberOfMoves)
        {
            while (numberOfMoves > 0)
            {
                if (!(instance.m_CommandStack.Peek() is SingleMoveCommand))
                {
                    Debug.Log("Error in execute push back: no more single moves");
                    yield break;
                }

                SingleMoveCommand tempCommand = (SingleMoveCommand)instance.m_CommandStack.Peek();


                MessageInfo temp = instance.m_CommandStack.Pop();
                // The indexer is used here, so a listener for the popped type must already be
                // registered.
                instance.typeLookup[temp.GetType()].Invoke(temp);

                numberOfMoves--;
                yield return new WaitForSeconds(tempCommand.duration + .05f);
            }
        }

        /// <summary>
        /// The same replay loop as ExecuteLinkedMoves, started for PushBackInstruction entries.
        /// </summary>
        public static IEnumerator ExecutePushBackMoves(int numberOfMoves)
        {
            while (numberOfMoves > 0)
            {
                if (!(instance.m_CommandStack.Peek() is SingleMoveCommand))
                {
                    Debug.Log("Error in execute push back: no more single moves");
                    yield break;
                }

                SingleMoveCommand tempCommand = (SingleMoveCommand)instance.m_CommandStack.Peek();


                MessageInfo temp = instance.m_CommandStack.Pop();
                instance.typeLookup[temp.GetType()].Invoke(temp);

                numberOfMoves--;
                yield return new WaitForSeconds(tempCommand.duration + .05f);
            }
        }

        /// <summary>
        /// The same loop for MoveFourDirectionCommand entries, whose duration is a public field.
        /// </summary>
        public static IEnumerator ExecuteLinkedFourMoves(int numberOfMoves)
        {
            while (numberOfMoves > 0)
            {
                if (!(instance.m_CommandStack.Peek() is MoveFourDirectionCommand))
                {
                    Debug.Log("Error in execute push back: no more four moves");
                    yield break;
                }

                MoveFourDirectionCommand tempCommand = (MoveFourDirectionCommand)instance.m_CommandStack.Peek();

                MessageInfo temp = instance.m_CommandStack.Pop();
                instance.typeLookup[temp.GetType()].Invoke(temp);

                numberOfMoves--;
                yield return new WaitForSeconds(tempCommand.duration + .05f);
            }
        }

        /// <summary>
        /// The same SingleMoveCommand loop, started for LinkedPushBackInstruction entries.
        /// </summary>
        public static IEnumerator ExecuteLinkedPushBacks(int numberOfMoves)
        {
            while (numberOfMoves > 0)
            {
                if (!(instance.m_CommandStack.Peek() is SingleMoveCommand))
                {
                    Debug.Log("Error in execute push back: no more single moves");
                    yield break;
                }

                SingleMoveCommand tempCommand = (SingleMoveCommand)instance.m_CommandStack.Peek();


                MessageInfo temp = instance.m_CommandStack.Pop();
                instance.typeLookup[temp.GetType()].Invoke(temp);

                numberOfMoves--;
                yield return new WaitForSeconds(tempCommand.duration + .05f);
            }
        }

        /// <summary>
        /// Empties the command stack without dispatching anything and subtracts from
        /// LevelManager.moveCount a count built from the entries. For example, top to bottom
        /// MoveLinkedInstruction(3), three listened SingleMoveCommands, a RotateContainerCommand
        /// and a MovePlayerCommand give 1-3+3+0+1 = 2.
        /// </summary>
        public static IEnumerator ExecuteStack(float waitDuration)
        {
            if (instance.isStackClearing)
            {
                yield break;
            }
            instance.isStackClearing = true;
            int toRemoveFromCount = 0;

            while (instance.m_CommandStack.Count > 0)
            {
                if (instance.m_CommandStack.Peek() is MoveLinkedInstruction || 
                    instance.m_CommandStack.Peek() is PushBackInstruction ||
                    instance.m_CommandStack.Peek() is MoveLinkedFourInstruction ||
                    instance.m_CommandStack.Peek() is LinkedPushBackInstruction ) 
                {
                    // An instruction adds 1 minus numberOfMoves, which offsets the +1 that each
                    // covered move adds when it has a listener, so a whole linked group nets one
                    // move.
                    toRemoveFromCount++;
                    if (instance.m_CommandStack.Peek() is MoveLinkedInstruction)
                    {
                        MoveLinkedInstruction tempInstruction = (MoveLinkedInstruction)instance.m_CommandStack.Pop();
                        toRemoveFromCount -= tempInstruction.numberOfMoves;
                    }
                    else if (instance.m_CommandStack.Peek() is MoveLinkedFourInstruction)
                    {
                        MoveLinkedFourInstruction tempInstruction = (MoveLinkedFourInstruction)instance.m_CommandStack.Pop();
                        toRemoveFromCount -= tempInstruction.numberOfMoves;
                    }
                    else if (instance.m_CommandStack.Peek() is PushBackInstruction)
                    {
                        
                        PushBackInstruction tempInstruction = (PushBackInstruction)instance.m_CommandStack.Pop();
                        toRemoveFromCount -= tempInstruction.numberOfMoves;
                    }
                    else
                    {
                        LinkedPushBackInstruction tempInstruction = (LinkedPushBackInstruction)instance.m_CommandStack.Pop();
                        toRemoveFromCount -= tempInstruction.numberOfMoves;
                    }
                    
                }

                // When an instruction was on top, this pops the entry under it too, so that pass
                // removes two entries.
                MessageInfo temp = instance.m_CommandStack.Pop();

                if (instance.typeLookup.ContainsKey(temp.GetType()))
                {
                    // Rotations are not counted as moves.
                    if (!(temp is RotateContainerCommand))
                    {
                        toRemoveFromCount++;
                    }
                }

            }
            LevelManager.moveCount -= toRemoveFromCount;
            instance.isStackClearing = false;
            yield break;

        }

    }

    /// <summary>
    /// Concrete subclass of the abstract generic UnityEvent, so one event can be created per
    /// message type.
    /// </summary>
    public class UnityEventWrapper<T> : UnityEvent<T>
    {

    }


    /// <summary>
    /// Base for every message and command. It carries no data, and the message type alone selects
    /// the listeners.
    /// </summary>
    public class MessageInfo
    {

    }
}
