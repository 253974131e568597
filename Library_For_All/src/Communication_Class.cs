/*
 * Collects the program's communication helpers as nested types of one class: an in-process,
 * string-keyed messenger that calls registered callbacks through weak references, and wrappers
 * over UDP multicast and broadcast, TCP client and server sockets, a serial port, HTTP requests
 * and window messages, plus a few network probes. Several types keep shared instances in public
 * static fields. Incoming data is reported through delegates or events raised on thread-pool or
 * I/O-completion threads, not on the caller's thread. The UDP and TCP receivers post their next
 * asynchronous receive from inside the completion callback, so Begin_Receive is called once per
 * socket and the loop then keeps itself going until an exception or close ends it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using CommLibrary;

namespace Library_For_All
{
    /// <summary>
    /// Has no members of its own; it only groups the nested types, which callers reach as
    /// Communication_Class.Messenger, Communication_Class.Get_NET and so on.
    /// </summary>
    public class Communication_Class
    {
        /// <summary>
        /// Messenger allows for loosely coupled communication between two objects, where typically the sender is not 
        /// aware of the receiver(s).
        /// The types and numbers of arguments for registered actions must match the types and number of parameters 
        /// passed when broadcasting a message.
        /// </summary>
        /// <remarks>
        /// Messages are identified with a unique string (case sensitive) to track actions for that specific message. 
        /// It is the responsibility of the developer to ensure they use unique string values for their messages.
        /// 
        /// We keep track of weak references to the actions/parameters being registered so that we can appropriately 
        /// free memory associated with unneeded messages. 
        /// 
        /// Supports sending messages with 0, 1, or 2 parameters via the generic type constraint when registering for
        /// messages. No support for > 2 parameters, but multiple parameters can be wrapped into a single struct
        /// if need be and passed.
        /// </remarks>
        public class Messenger
        {
            #region Storage for register actions w/associated message identifier and parameter type

            /// <summary>
            /// Holds every registration made on this Messenger instance; each static Messenger
            /// below owns a separate map, so a message registered on one is not seen by Notify on
            /// another.
            /// </summary>
            private readonly MessageToActionsMap _messageToActionsMap = new MessageToActionsMap();

            #endregion

            #region Register Methods

            /// <summary>
            /// Registers this recipient for a specified message. An action with no parameters will be allowed to
            /// receive a notification. 
            /// </summary>
            /// <param name="message">Message to register this action for.</param>
            /// <param name="callback">Action to add to the distribution list.</param>
            public void Register(string message, Action callback)
            {
                // Passing null as the parameter type marks the message as parameterless; from then
                // on Notify(message) is the overload that reaches these callbacks, because both
                // overloads that carry a parameter throw once they find a null stored type.
                Register(message, callback, null);
            }


            /// <summary>
            /// Goes to the second map, keyed by message and then by int_mess; the Notify overloads
            /// read only the first map, so callbacks registered this way are reached through
            /// GetActions(message, int_mess).
            /// </summary>
            public void Register(string message, int int_mess, Action callback)
            {
                Register(message, int_mess, callback, null);
            }


            /// <summary>
            /// Registers this recipient for a specified message. An action with one parameter will be allowed to
            /// receive a notification with one parameter in it. 
            /// </summary>
            /// <typeparam name="T">Type of single parameter in the action.</typeparam>
            /// <param name="message">Message to register this action for.</param>
            /// <param name="callback">Action to add to the distribution list.</param>
            public void Register<T>(string message, Action<T> callback)
            {
                //This will be double-checked when we make the broadcast call with the parameter so there is nothing stopping
                //a user from trampling the cast or having the cast throw an exception.
                Register(message, callback, typeof(T));
            }


            /// <summary>
            /// Registers this recipient for a specified message. An action with one parameter will be allowed to
            /// receive a notification with one parameter in it. 
            /// </summary>
            /// <param name="message">Message to register this action for.</param>
            /// <param name="callback">Action to add to the distribution list.</param>
            /// <param name="parameterType">Parameter type of the action.</param>
            public void Register(string message, Delegate callback, Type parameterType)
            {
                // Message names are dictionary keys compared case-sensitively, so "Save" and
                // "save" are two separate messages with separate callback lists.
                if (string.IsNullOrEmpty(message))
                    throw new ArgumentException("'message' cannot be null or empty.");

                // Checked here because callback.Target and callback.Method are read below and
                // would otherwise fail with a NullReferenceException rather than a named argument
                // error.
                if (callback == null)
                    throw new ArgumentNullException("callback");

                // Compiled in DEBUG builds only because of the Conditional attribute; in other
                // builds a callback whose parameter type differs from earlier ones for the same
                // message is stored without complaint and fails later, when its delegate is
                // rebuilt or invoked.
                VerifyParameterType(message, parameterType);

                // The delegate is split into its Target and MethodInfo so the map can hold the
                // target weakly; a static method has a null Target and needs no reference. A
                // lambda's closure object may have no other owner, so such a registration can be
                // collected and quietly dropped.
                _messageToActionsMap.AddAction(message, callback.Target, callback.Method, parameterType);
            }


            /// <summary>
            /// Unlike the one-type overload, no parameter-type check is run here, so callbacks
            /// under the same message and number may be stored with differing parameter types.
            /// </summary>
            public void Register(string message, int int_mess, Delegate callback, Type parameterType)
            {
                if (string.IsNullOrEmpty(message))
                    throw new ArgumentException("'message' cannot be null or empty.");

                if (callback == null)
                    throw new ArgumentNullException("callback");

                _messageToActionsMap.AddAction(message, int_mess, callback.Target, callback.Method, parameterType);
            }


            /// <summary>
            /// Records two parameter types for callbacks invoked by Notify(message, parameter,
            /// parameter1); the check and storage share the first map with the other overloads.
            /// </summary>
            public void Register(string message, Delegate callback, Type parameterType, Type parameterType1)
            {
                if (string.IsNullOrEmpty(message))
                    throw new ArgumentException("'message' cannot be null or empty.");

                if (callback == null)
                    throw new ArgumentNullException("callback");

                // This overload of VerifyParameterType has no Conditional attribute, so it runs in
                // every build, not only DEBUG.
                VerifyParameterType(message, parameterType, parameterType1);

                // Both types go into one WeakAction, but TryGetParameterType later reads only the
                // first of them when Notify checks the message.
                _messageToActionsMap.AddAction(message, callback.Target, callback.Method, parameterType, parameterType1);
            }

            #endregion

            #region Assert Methods

            /// <summary>
            /// Calls to this method are removed from the build unless DEBUG is defined, so the
            /// consistency rule it enforces holds only in debug builds.
            /// </summary>
            [Conditional("DEBUG")]
            private void VerifyParameterType(string message, Type parameterType)
            {
                Type previouslyRegisteredParameterType = null;

                //It's ok if there is not already a parameter type.
                if (_messageToActionsMap.TryGetParameterType(message, out previouslyRegisteredParameterType))
                {
                    // A non-null stored type means earlier callbacks take one argument, and the
                    // new type must be the very same Type by Equals; registering Action<object>
                    // after Action<string> throws even though a string would fit an object
                    // parameter.
                    if (previouslyRegisteredParameterType != null)
                    {
                        //These should be equal
                        if (!previouslyRegisteredParameterType.Equals(parameterType))
                        {
                            throw new InvalidOperationException(
                                string.Format(
                                    "The registered action's parameter type is inconsistent with the previously registered actions for message '{0}'.\nExpected: {1}\nAdding: {2}",
                                    message, previouslyRegisteredParameterType.FullName, parameterType.FullName));
                        }
                    }
                    else
                    {
                        //Should both be null
                        if (previouslyRegisteredParameterType != parameterType)
                        {
                            // Reached when earlier callbacks are parameterless and the new one is
                            // not; the text reports the counts, e.g. "Expected: 0" and "Adding:
                            // 1".
                            throw new TargetParameterCountException(
                                string.Format(
                                    "The registered action has a number of parameters inconsistent with the previously registered actions for message \"{0}\".\nExpected: {1}\nAdding: {2}",
                                    message,
                                    previouslyRegisteredParameterType == null
                                        ? 0
                                        : 1,
                                    parameterType == null
                                        ? 0
                                        : 1));
                        }
                    }
                }
            }


            /// <summary>
            /// Called by the two-type Register; it compares the stored type, which is the first
            /// type of the earliest live registration, against the new first type.
            /// </summary>
            private void VerifyParameterType(string message, Type parameterType, Type parameterType1)
            {
                Type previouslyRegisteredParameterType = null;

                //It's ok if there is not already a parameter type.
                if (_messageToActionsMap.TryGetParameterType(message, out previouslyRegisteredParameterType))
                {
                    // The type comparison runs only when the stored type and both new types are
                    // non-null; otherwise control drops to the count check in the else branch.
                    if (previouslyRegisteredParameterType != null && parameterType != null && parameterType1 != null)
                    {
                        //These should be equal
                        if (!previouslyRegisteredParameterType.Equals(parameterType))
                        {
                            // For example, registering (string, int) after an earlier (int, bool)
                            // lands here, reporting System.Int32 as expected and System.String as
                            // added.
                            throw new InvalidOperationException(
                                string.Format(
                                    "The registered action's parameter type is inconsistent with the previously registered actions for message '{0}'.\nExpected: {1}\nAdding: {2}",
                                    message, previouslyRegisteredParameterType.FullName, parameterType.FullName));
                        }
                    }
                    else
                    {
                        //Should both be null
                        if (previouslyRegisteredParameterType != parameterType)
                        {
                            // Here the stored type or one of the new types is null, and the throw
                            // happens only when the stored type differs from the first new type.
                            throw new TargetParameterCountException(
                                string.Format(
                                    "The registered action has a number of parameters inconsistent with the previously registered actions for message \"{0}\".\nExpected: {1}\nAdding: {2}",
                                    message,
                                    previouslyRegisteredParameterType == null
                                        ? 0
                                        : 1,
                                    parameterType == null
                                        ? 0
                                        : 1));
                        }
                    }
                }
            }
            #endregion

            #region Notify Methods

            /// <summary>
            /// Notifies all registered actions for the specified message.
            /// </summary>
            /// <remarks>
            /// Exceptions in actions are not handled by the Messenger class, and must be handled by actual actions in
            /// your code.
            /// </remarks>
            /// <param name="message">Message for which registered actions should be notified.</param>
            /// <param name="parameter">Parameter to be sent to the actions.</param>
            /// <returns>void</returns>
            public void Notify(string message, object parameter)
            {
                if (string.IsNullOrEmpty(message))
                    throw new ArgumentException("'message' cannot be null or empty.");

                Type actionParameterType = null;

                // A message with no live registrations returns false and falls through to
                // GetActions, which returns null, so notifying an unknown message does nothing and
                // throws nothing.
                if (_messageToActionsMap.TryGetParameterType(message, out actionParameterType))
                {
                    //If the registered action has no parameter, warn developer that they shouldn't call a Notify with a parameter
                    if (actionParameterType == null)
                        throw new TargetParameterCountException(
                            string.Format(
                                "Cannot pass a parameter with message '{0}'. Registered action(s) expect no parameter.",
                                message));
                }

                //Notify the registered actions (if any) for thie specific message
                List<Delegate> actions = _messageToActionsMap.GetActions(message);
                // Callbacks run synchronously on the caller's thread in registration order, from a
                // snapshot list, so registering during a callback does not disturb this loop. An
                // argument of the wrong runtime type makes DynamicInvoke throw ArgumentException;
                // an exception from a callback arrives wrapped in TargetInvocationException and
                // the later callbacks do not run.
                if (actions != null)
                    actions.ForEach(action => action.DynamicInvoke(parameter));
            }


            /// <summary>
            /// Notifies all registered actions for the specified message.
            /// </summary>
            /// <remarks>
            /// Exceptions in actions are not handled by the Messenger class, and must be handled by actual actions in
            /// your code.
            /// </remarks>
            /// <param name="message">Message for which registered actions should be notified.</param>
            /// <param name="parameter">Parameter to be sent to the actions.</param>
            /// <returns>void</returns>
            public void Notify(string message, object parameter, object parameter1)
            {
                if (string.IsNullOrEmpty(message))
                    throw new ArgumentException("'message' cannot be null or empty.");

                Type actionParameterType = null;

                // The guard mirrors the one-parameter overload: parameterless messages are
                // rejected, while a message whose callbacks take one parameter passes and then
                // fails in DynamicInvoke with TargetParameterCountException, as two arguments are
                // supplied.
                if (_messageToActionsMap.TryGetParameterType(message, out actionParameterType))
                {
                    //If the registered action has no parameter, warn developer that they shouldn't call a Notify with a parameter
                    if (actionParameterType == null)
                        throw new TargetParameterCountException(
                            string.Format(
                                "Cannot pass a parameter with message '{0}'. Registered action(s) expect no parameter.",
                                message));
                }

                //Notify the registered actions (if any) for thie specific message
                List<Delegate> actions = _messageToActionsMap.GetActions(message);
                // Arguments are passed positionally to delegates built as Action<T1,T2> by the
                // two-type Register, so the order here must match that registration.
                if (actions != null)
                    actions.ForEach(action => action.DynamicInvoke(parameter, parameter1));
            }

            /// <summary>
            /// Notifies all registered actions for the specified message.
            /// </summary>
            /// <remarks>
            /// Exceptions in actions are not handled by the Messenger class, and must be handled by actual actions in
            /// your code.
            /// </remarks>
            /// <param name="message">Message for which registered actions should be notified.</param>
            /// <returns>void</returns>
            public void Notify(string message)
            {
                if (string.IsNullOrEmpty(message))
                    throw new ArgumentException("'message' cannot be null or empty.");

                Type actionParameterType = null;

                // The reverse guard: a message whose callbacks expect a parameter must be sent
                // through an overload that supplies one, and the exception text names the expected
                // type.
                if (_messageToActionsMap.TryGetParameterType(message, out actionParameterType))
                {
                    //If the registered action has a parameter, warn developer that they should have called Notify with a parameter
                    if (actionParameterType != null)
                        throw new TargetParameterCountException(
                            string.Format(
                                "Must pass a parameter of type {0} with this message. Registered action(s) expect it.",
                                actionParameterType.FullName));
                }

                //Notify the registered actions (if any) for thie specific message
                List<Delegate> actions = _messageToActionsMap.GetActions(message);
                // Same snapshot and ordering as the overloads above; DynamicInvoke with no
                // arguments matches the plain Action delegates built for parameterless
                // registrations.
                if (actions != null)
                    actions.ForEach(action => action.DynamicInvoke());

            }

            #endregion

            #region Messenger's Default Instance 

            /// <summary>
            /// Three shared, independent messengers created when the type is first used; their maps
            /// are separate, so the sender and the receivers of a message must use the same field.
            /// </summary>
            public static Messenger Messenger_Comm = new Messenger();
            public static Messenger CSP_Messenger_Comm = new Messenger();
            public static Messenger DM_Messenger_Comm = new Messenger();

            #endregion


            #region Message-Action classes

            /// <summary>
            /// Stores a map (dictionary) of messages to a collection of weak action references.
            /// </summary>
            private class MessageToActionsMap
            {
                #region Storage for message-action mapping

                /// <summary>
                /// Message name to its callbacks in registration order; a list is created on first
                /// add and removed by GetActions once none of its entries is still alive.
                /// </summary>
                private readonly Dictionary<string, List<WeakAction>> _map = new Dictionary<string, List<WeakAction>>();
                /// <summary>
                /// Adds a second key, the integer passed to the int_mess overloads, under each
                /// message; it is read and written only by the two members that take that integer.
                /// </summary>
                private readonly Dictionary<string, Dictionary<int, List<WeakAction>>> _map_list = new Dictionary<string, Dictionary<int, List<WeakAction>>>();
                #endregion

                #region Constructor

                /// <summary>
                /// Default constructor.
                /// </summary>
                internal MessageToActionsMap()
                {
                }

                #endregion

                #region Internal mapping functions

                /// <summary>
                /// Adds an action to our map.
                /// </summary>
                /// <param name="message">Message to be associated with the action.</param>
                /// <param name="target">Object to have action invoked upon (i.e. if method is an instance method).</param>
                /// <param name="method">MethodInfo representing the method to be invoked.</param>
                /// <param name="actionType">Type of the action.</param>
                internal void AddAction(string message, object target, MethodInfo method, Type actionType)
                {
                    if (message == null)
                        throw new ArgumentNullException("message");

                    if (method == null)
                        throw new ArgumentNullException("method");

                    // Adding, listing and pruning in _map run under this lock, so concurrent
                    // registration and notification do not corrupt the dictionary or its lists;
                    // callbacks are invoked later, outside the lock.
                    lock (_map)
                    {
                        if (!_map.ContainsKey(message))
                            _map[message] = new List<WeakAction>();

                        // Duplicates are kept: registering the same method on the same target
                        // twice adds two entries, and it is then invoked twice per notification.
                        _map[message].Add(new WeakAction(target, method, actionType));
                    }
                }


                /// <summary>
                /// Stores per message and per number; when the same message is used with several
                /// numbers, each number keeps its own list of callbacks.
                /// </summary>
                internal void AddAction(string message, int int_mess, object target, MethodInfo method, Type actionType)
                {
                    if (message == null)
                        throw new ArgumentNullException("message");

                    if (method == null)
                        throw new ArgumentNullException("method");

                    lock (_map_list)
                    {

                        if (!_map_list.ContainsKey(message))
                        {
                            // A message seen for the first time gets its own inner dictionary, and
                            // its first list is created for int_mess while the inner dictionary's
                            // lock is held.
                            _map_list[message] = new Dictionary<int, List<WeakAction>>();
                            lock (_map_list[message])
                            {
                                _map_list[message] = new Dictionary<int, List<WeakAction>>();
                                _map_list[message][int_mess] = new List<WeakAction>();
                                _map_list[message][int_mess].Add(new WeakAction(target, method, actionType));
                            }
                        }
                        else
                        {
                            // For a known message the inner dictionary is locked, a list for
                            // int_mess is created if missing, and the action is appended to it.
                            lock (_map_list[message])
                            {
                                if (!_map_list[message].ContainsKey(int_mess))
                                {
                                    _map_list[message][int_mess] = new List<WeakAction>();
                                }
                                _map_list[message][int_mess].Add(new WeakAction(target, method, actionType));
                            }
                        }
                    }
                }


                internal void AddAction(string message, object target, MethodInfo method, Type actionType,
                                        Type actionType1)
                {
                    if (message == null)
                        throw new ArgumentNullException("message");

                    if (method == null)
                        throw new ArgumentNullException("method");


                    lock (_map)
                    {
                        if (!_map.ContainsKey(message))
                            _map[message] = new List<WeakAction>();

                        // Two-parameter entries sit in the same lists as one-parameter entries,
                        // which is why the stored parameter type is taken from the first entry of
                        // a message.
                        _map[message].Add(new WeakAction(target, method, actionType, actionType1));
                    }
                }



                /// <summary>
                /// Gets all actions associated with a specified message.
                /// </summary>
                /// <param name="message">Message for which to retrieve actions.</param>
                /// <returns>Actions associated with message.</returns>
                internal List<Delegate> GetActions(string message)
                {
                    if (message == null)
                        throw new ArgumentNullException("message");

                    List<Delegate> actions;

                    lock (_map)
                    {
                        // Null, not an empty list, means no registration exists; the Notify
                        // overloads test for null before iterating.
                        if (!_map.ContainsKey(message))
                            return null;

                        List<WeakAction> weakActions = _map[message];
                        actions = new List<Delegate>(weakActions.Count);
                        // Walks backwards so removing a dead entry does not shift entries still to
                        // be visited, then reverses the result. With [A, B, C] and B's target
                        // collected: index 2 yields C, index 1 removes B, index 0 yields A, giving
                        // [C, A], reversed to [A, C].
                        for (int i = weakActions.Count - 1; i > -1; --i)
                        {
                            WeakAction weakAction = weakActions[i];

                            if (weakAction == null)
                                continue;

                            // CreateAction builds a fresh strong delegate for this call; null
                            // means the target has been collected or could not be bound, and the
                            // entry is removed.
                            Delegate action = weakAction.CreateAction();

                            if (action != null)
                            {
                                actions.Add(action);
                            }
                            else
                            {
                                //The target object is dead, so get rid of the weak action
                                weakActions.Remove(weakAction);
                            }
                        }

                        //Delete the list from the map if it is now empty
                        if (weakActions.Count == 0)
                            _map.Remove(message);
                    }

                    //Reverse the list to ensure the callbacks are invoked in the same order they
                    //were registered.
                    actions.Reverse(); 
                    // The returned delegates hold strong references, so targets stay alive while a
                    // caller keeps the list, and later changes to _map do not affect it.
                    return actions;
                }


                internal List<Delegate> GetActions(string message, int int_mess)
                {
                    if (message == null)
                        throw new ArgumentNullException("message");

                    List<Delegate> actions;

                    lock (_map_list)
                    {
                        // Only the outer key is tested here; the inner lookup throws
                        // KeyNotFoundException when int_mess was never registered under this
                        // message or its list has been removed because it emptied.
                        if (!_map_list.ContainsKey(message))
                            return null;

                        List<WeakAction> weakActions = _map_list[message][int_mess];
                        actions = new List<Delegate>(weakActions.Count);
                        // Same backward walk and pruning as the one-key GetActions; an emptied
                        // list is removed from the inner dictionary, while the message key itself
                        // remains.
                        for (int i = weakActions.Count - 1; i > -1; --i)
                        {
                            WeakAction weakAction = weakActions[i];

                            if (weakAction == null)
                                continue;

                            Delegate action = weakAction.CreateAction();

                            if (action != null)
                            {
                                actions.Add(action);
                            }
                            else
                            {
                                //The target object is dead, so get rid of the weak action
                                weakActions.Remove(weakAction);
                            }
                        }

                        //Delete the list from the map if it is now empty
                        if (weakActions.Count == 0)
                            _map_list[message].Remove(int_mess);
                    }

                    //Reverse the list to ensure the callbacks are invoked in the same order they
                    //were registered.
                    actions.Reverse();
                    return actions;
                }


                internal bool TryGetParameterType(string message, out Type parameterType)
                {
                    if (message == null)
                        throw new ArgumentNullException("message");

                    parameterType = null;
                    List<WeakAction> weakActions;
                    lock (_map)
                    {
                        // An existing but empty list is treated as no registration, so the caller
                        // sees false and no type.
                        if (!_map.TryGetValue(message, out weakActions) || weakActions.Count == 0)
                            return false;
                    }

                    // The first entry's type stands for the whole message, which relies on all
                    // entries sharing one type, as VerifyParameterType enforces in DEBUG builds;
                    // the read happens after the lock is released.
                    parameterType = weakActions[0].ParameterType;
                    return true;
                }

                #endregion
            }

            #endregion

            #region WeakAction class

            /// <summary>
            /// Stores an action and does not prevent the target / owner of the action from being garbage collected.
            /// </summary>
            private class WeakAction
            {
                #region Fields

                /// <summary>
                /// Type of the action that this weak action represents.
                /// </summary>
                internal readonly Type ParameterType;

                /// <summary>
                /// Type of the action that this weak action represents.
                /// </summary>
                internal readonly Type ParameterType1;

                /// <summary>
                /// Type of the generic action type that is created internally.
                /// </summary>
                private readonly Type _delegateType;

                /// <summary>
                /// The method to be executed (i.e. perform action).
                /// </summary>
                private readonly MethodInfo _method;

                /// <summary>
                /// A weak reference to the target that the action is to be executed upon, or null if this weak action represents a static method.
                /// </summary>
                private readonly WeakReference _targetRef;

                #endregion

                #region Constructor

                /// <summary>
                /// Creates a new instance of the WeakAction class.
                /// </summary>
                /// <param name="target">Object upon which method is to be performed.</param>
                /// <param name="method">MethodInfo representing the method to be executed.</param>
                /// <param name="parameterType">Type of the action being used.</param>
                internal WeakAction(object target, MethodInfo method, Type parameterType)
                {
                    // A null target marks a static method, so no WeakReference is made and
                    // CreateAction can rebuild the delegate without a target.
                    if (target == null)
                    {
                        _targetRef = null;
                    }
                    else
                    {
                        // The WeakReference does not keep the subscriber alive; once it is
                        // collected, the next GetActions for its message drops this entry.
                        _targetRef = new WeakReference(target);
                    }
                    _method = method;
                    ParameterType = parameterType;

                    // The delegate type follows from the parameter type: null gives Action,
                    // typeof(string) gives Action<string>; CreateDelegate later binds the stored
                    // method to exactly this type.
                    if (parameterType == null)
                    {
                        _delegateType = typeof(Action);
                    }
                    else
                    {
                        _delegateType = typeof(Action<>).MakeGenericType(parameterType);
                    }
                }


                /// <summary>
                /// Variant for two-parameter callbacks; it also fills ParameterType1 and builds a
                /// two-argument delegate type.
                /// </summary>
                internal WeakAction(object target, MethodInfo method, Type parameterType, Type parameterType1)
                {
                    if (target == null)
                    {
                        _targetRef = null;
                    }
                    else
                    {
                        _targetRef = new WeakReference(target);
                    }
                    _method = method;
                    ParameterType = parameterType;
                    ParameterType1 = parameterType1;

                    // Both null gives Action; otherwise Action<T1,T2> is built, and
                    // MakeGenericType throws ArgumentNullException when only one of the two types
                    // is null.
                    if (parameterType == null && parameterType1 == null)
                    {
                        _delegateType = typeof(Action);
                    }
                    else
                    {
                        _delegateType = typeof(Action<,>).MakeGenericType(parameterType, parameterType1);
                    }
                }


                #endregion

                #region Utility methods

                /// <summary>
                /// Create the action that this weakaction represents
                /// </summary>
                /// <returns>Action which can be called by consuming methods.</returns>
                internal Delegate CreateAction()
                {
                    // Static methods are bound without a target; this path is outside the try, so
                    // a method that does not fit _delegateType throws out of GetActions instead of
                    // returning null.
                    if (_targetRef == null)
                    {
                        return Delegate.CreateDelegate(_delegateType, _method);
                    }

                    // Target is read once into a local, so the null check and the binding use the
                    // same object even if a collection runs between them.
                    try
                    {
                        object target = _targetRef.Target;
                        if (target != null)
                        {
                            return Delegate.CreateDelegate(_delegateType, target, _method);
                        }
                    }
                    catch
                    {
                    }

                    // Null tells GetActions that the target is gone or could not be bound, and
                    // that caller removes the entry.
                    return null;
                }

                #endregion
            }

            #endregion
        }

        /// <summary>
        /// Reports local IPv4 addresses that answer a ping: GetInternalIP fills Get_All_Adr and
        /// starts one asynchronous ping per address, PingOver copies responders into Get_Adr, and
        /// after a delay scaled to the address count Scan_Over_Handler receives Get_Adr. PortInUse
        /// is an unrelated query of the operating system's listener tables.
        /// </summary>
        public static class Get_NET
        {
            public delegate void Handler(List<IPAdr_Info> Adrs);

            public class IPAdr_Info
            {
                public IPAddress IPAddress;
                public string IP_Name;
            }

            /// <summary>
            /// Must be assigned before GetInternalIP runs; the delayed task invokes it without a
            /// null check, and its exception would stay inside the task.
            /// </summary>
            public static Handler Scan_Over_Handler;

            /// <summary>
            /// Compares the port against sockets the operating system reports as listening for TCP,
            /// or as bound for UDP; outgoing TCP connections that use the port are not among them.
            /// </summary>
            public static bool PortInUse(int port , PortType type)
            {
                bool inUse = false;

                IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] endPoints = null;

                // Any value other than TCP, including an integer cast to PortType, selects the UDP
                // table.
                if (type == PortType.TCP)
                {
                    endPoints = ipProperties.GetActiveTcpListeners();
                }
                else
                {
                    endPoints = ipProperties.GetActiveUdpListeners();
                }

                // Matches on the port number only, whatever the local address; a listener bound to
                // loopback on port 5000 makes PortInUse(5000, PortType.TCP) return true.
                foreach (IPEndPoint endPoint in endPoints)
                {
                    if (endPoint.Port == port)
                    {
                        inUse = true;
                        break;
                    }
                }

                endPoints = null;
                ipProperties = null;

                return inUse;
            }

            public enum PortType
            {
                TCP , UDP
            }

            /// <summary>
            /// Addresses that answered the ping in the current scan, filled by PingOver on
            /// completion threads.
            /// </summary>
            private static List<IPAdr_Info> Get_Adr = new List<IPAdr_Info>();
            /// <summary>
            /// Every IPv4 unicast address, other than the loopback string excluded below, found on
            /// interfaces that are up during the current scan.
            /// </summary>
            private static List<IPAdr_Info> Get_All_Adr = new List<IPAdr_Info>();
            
            public static void GetInternalIP()
            {
                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                // Both lists are static and cleared at the start of each scan; pings and the
                // delayed report still pending from an earlier scan work on these same lists.
                Get_All_Adr.Clear();
                Get_Adr.Clear();
                foreach (NetworkInterface item in nics)
                {
                    if (item.OperationalStatus != OperationalStatus.Up)
                    {
                        continue;
                    }

                    int n = 0;
                    foreach (var ip in item.GetIPProperties().UnicastAddresses)
                    {
                        // Only IPv4 addresses are kept, and the loopback address is excluded by
                        // comparing its text.
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork && ip.Address.ToString() != "127.0.0.1")
                        {
                            IPAdr_Info IP = new IPAdr_Info();
                            IP.IPAddress = ip.Address;

                            if (item.GetIPProperties().UnicastAddresses.Count > 1)
                            {
                                IP.IP_Name = item.Name + (++n).ToString();
                            }
                            else
                            {
                                IP.IP_Name = item.Name + (++n).ToString();
                            }

                            // The stored name is the interface name, so several addresses on one
                            // interface carry the same IP_Name.
                            IP.IP_Name = item.Name;

                            Get_All_Adr.Add(IP);

                            // The machine pings its own address with a 20 ms timeout; completion
                            // is reported to PingOver on another thread.
                            Ping p = new Ping();
                            p.PingCompleted += PingOver;
                            string IP_Add = IP.IPAddress.ToString();

                            try
                            {
                                // SendAsync returns at once; an exception while starting is
                                // swallowed and that address never reaches Get_Adr.
                                p.SendAsync(IP_Add, 20, null);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }

                // The report waits Count × 50 ms, e.g. 150 ms for three addresses, then passes the
                // shared Get_Adr as it stands; a ping completing later is added after the handler
                // ran, and the next scan clears the same list.
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(Get_All_Adr.Count*50);
                    Scan_Over_Handler.Invoke(Get_Adr);
                });
            }

            

            private static void PingOver(object sender, PingCompletedEventArgs e)
            {
                // Only successful replies count; the reply address is matched by text against the
                // scanned entries, so an address found on two interfaces is added twice.
                if (e.Reply.Status == IPStatus.Success)
                {
                    foreach (var item in Get_All_Adr)
                    {
                        if (item.IPAddress.ToString() == e.Reply.Address.ToString())
                        {
                            Get_Adr.Add(item);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Wraps one UdpClient for multicast: construct it bound to a port, call Join_IP to join a
        /// group on a chosen local interface, then send to the group or to one endpoint, and start
        /// a self-renewing receive loop that passes datagrams to Rec_D_Handler.
        /// </summary>
        public class Udp_Multicast
        {
            public delegate void Handler(string IP_Adr, int Port, byte[] Rec_D);
            public static Udp_Multicast Udp_multicast;
            public static Udp_Multicast Udp_multicast_AES67_Route;
            public static Udp_Multicast Udp_multicast_AES67_Set;
            public UdpClient Udp_Client;
            public IPAddress Multicast_Adr;
            public int Multicast_Port;
            public IPAddress Local_IP;
            public Handler Rec_D_Handler;

            /// <summary>
            /// UdpClient(int) binds to that port on all local addresses and throws SocketException
            /// if the port cannot be bound; the same number is the destination port for group
            /// sends.
            /// </summary>
            public Udp_Multicast(int Port)
            {
                Multicast_Port = Port;
                Udp_Client = new UdpClient(Port);
            }

            /// <summary>
            /// The AddressFamily argument picks the socket family; ReuseAddress is set before Bind
            /// so other sockets on the machine can bind the same fixed port 9996, which also
            /// becomes Multicast_Port.
            /// </summary>
            public Udp_Multicast(AddressFamily Port)
            {
                Udp_Client = new UdpClient(Port);
                Udp_Client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                Udp_Client.Client.Bind(new IPEndPoint(IPAddress.Any, 9996));
                Multicast_Port = 9996;
            }

            /// <summary>
            /// Records the group and the local interface address, then joins on that interface;
            /// Local_IP must be set this way before receiving, because ReceiveCallback compares
            /// each sender with it.
            /// </summary>
            public void Join_IP(IPAddress IP_Address, IPAddress IP_Address1)
            {
                Multicast_Adr = IP_Address;
                Local_IP = IP_Address1;
                Udp_Client.JoinMulticastGroup(IP_Address , IP_Address1);
            }

            /// <summary>
            /// Leaves the group recorded by Join_IP and clears it, so a second call does nothing;
            /// errors while leaving are ignored.
            /// </summary>
            public void Drop_IP()
            {
                try
                {
                    if (Multicast_Adr != null)
                    {
                        Udp_Client.DropMulticastGroup(Multicast_Adr);
                        Multicast_Adr = null;
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Sends to the joined group on Multicast_Port from a thread-pool task, so the call
            /// returns before sending and errors stay in the task. The array is read when the task
            /// runs, so the caller must not change it after the call.
            /// </summary>
            public void Send_Data_To_All(byte[] SD)
            {
                Task.Factory.StartNew(() => 
                {
                    Udp_Client.Send(SD, SD.Length, new IPEndPoint(Multicast_Adr, Multicast_Port));
                });
            }

            /// <summary>
            /// Target_IP is parsed inside the task, so a malformed address fails there and is not
            /// reported to the caller.
            /// </summary>
            public void Send_Data_To_One(byte[] SD, string Target_IP, int Target_Port)
            {
                Task.Factory.StartNew(() =>
                {
                    Udp_Client.Send(SD, SD.Length, new IPEndPoint(IPAddress.Parse(Target_IP), Target_Port));
                });
            }

            /// <summary>
            /// Starts the receive loop; call it once, since each completion posts the next receive
            /// itself.
            /// </summary>
            public void Begin_Receive()
            {
                Udp_Client.BeginReceive(new AsyncCallback(this.ReceiveCallback), Udp_Client);
            }

            private void ReceiveCallback(IAsyncResult async)
            {
                try
                {
                    UdpClient udpClient = (UdpClient)async.AsyncState;
                    // The local endpoint only gives EndReceive a variable of the right type;
                    // EndReceive replaces it with the sender's endpoint.
                    IPEndPoint RIPEP = (IPEndPoint)udpClient.Client.LocalEndPoint;
                    byte[] D = udpClient.EndReceive(async, ref RIPEP);

                    // By operator precedence this reads (sender differs from Local_IP and a
                    // handler is set) or (sender port is 9996); a datagram from Local_IP port 9996
                    // is delivered, while one from Local_IP port 5000 is dropped.
                    if(Local_IP.ToString() != RIPEP.Address.ToString() && Rec_D_Handler != null || RIPEP.Port == 9996)
                        Rec_D_Handler.Invoke(RIPEP.Address.ToString() , RIPEP.Port , D);

                    // The next receive is posted after the handler returns, so a slow handler
                    // delays further datagrams; any exception in this method is only logged, and
                    // the loop then stops.
                    IAsyncResult asyncResult = udpClient.BeginReceive(new AsyncCallback(this.ReceiveCallback), udpClient);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Same pattern as Udp_Multicast, but bound to one local address and sending to the limited
        /// broadcast address on Broadcast_Port.
        /// </summary>
        public class Udp_Broadcast
        {
            public delegate void Handler(string IP_Adr, int Port, byte[] Rec_D);
            public static Udp_Broadcast Udp_broadcast;
            public UdpClient Udp_Client;
            public int Broadcast_Port;
            public IPAddress Local_IP;
            public Handler Rec_D_Handler;

            /// <summary>
            /// Binds to Address:Bind_Port and keeps Address as Local_IP, so datagrams whose source
            /// is that address are filtered out on receive.
            /// </summary>
            public Udp_Broadcast(string Address , int Bind_Port , int Send_Port)
            {
                Broadcast_Port = Send_Port;
                Local_IP = IPAddress.Parse(Address);
                Udp_Client = new UdpClient(new IPEndPoint(IPAddress.Parse(Address), Bind_Port));
            }

            /// <summary>
            /// Shuts the socket down and closes it; a pending BeginReceive then completes with an
            /// exception, which ReceiveCallback logs, ending the loop.
            /// </summary>
            public void Close()
            {
                try
                {
                    Udp_Client.Client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Shutdown throws on an unconnected socket; the socket is closed all the same.
                    Udp_Client.Client.Close();
                }
            }

            /// <summary>
            /// Sent from a thread-pool task to the broadcast address of the local segment; the call
            /// returns before the send happens.
            /// </summary>
            public void Send_Data_To_All(byte[] SD)
            {
                Task.Factory.StartNew(() =>
                {
                    Udp_Client.Send(SD, SD.Length, new IPEndPoint(IPAddress.Broadcast, Broadcast_Port));
                });
            }

            public void Send_Data_To_One(byte[] SD, string Target_IP, int Target_Port)
            {
                Task.Factory.StartNew(() =>
                {
                    Udp_Client.Send(SD, SD.Length, new IPEndPoint(IPAddress.Parse(Target_IP), Target_Port));
                });
            }

            public void Begin_Receive()
            {
                Udp_Client.BeginReceive(new AsyncCallback(this.ReceiveCallback), Udp_Client);
            }

            private void ReceiveCallback(IAsyncResult async)
            {
                try
                {
                    UdpClient udpClient = (UdpClient)async.AsyncState;
                    IPEndPoint RIPEP = (IPEndPoint)udpClient.Client.LocalEndPoint;
                    byte[] D = udpClient.EndReceive(async, ref RIPEP);
                    // There is no port exception here: anything from Local_IP is dropped, and
                    // datagrams arriving before Rec_D_Handler is set are discarded while the loop
                    // keeps running.
                    if(Local_IP.ToString() != RIPEP.Address.ToString() && Rec_D_Handler != null)
                        Rec_D_Handler.Invoke(RIPEP.Address.ToString(), RIPEP.Port, D);
                    IAsyncResult asyncResult = udpClient.BeginReceive(new AsyncCallback(this.ReceiveCallback), udpClient);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// A reconnecting TCP client: TCP_BeginConnect starts an asynchronous connect,
        /// Get_ServerSocket retries up to Re_Connect_Times on failure or starts receiving on
        /// success, and Rec_Data_Callback passes each received chunk to Rec_Data_Handle,
        /// reconnecting after too many zero-length reads. The socket field is replaced on every
        /// reconnect.
        /// </summary>
        public class TCP_Comm_Client
        {
            public delegate void Connect_Handle(TCP_Comm_Client TCP_C);
            public delegate void Handle(string IP, byte[] Rec_Data);


            public static TCP_Comm_Client TCPCC;
            Socket TcpClient;
            IPAddress TcpClient_IPAddress;
            public int Port;
            EndPoint End_Point;
            int Re_Connect_Count;
            /// <summary>
            /// Passed to Connect_Handle_Event on a successful connect; this class never assigns it,
            /// so it is null unless a caller sets it.
            /// </summary>
            public TCP_Comm_Client Connect_TCP;
            public string IP => TcpClient_IPAddress.ToString();

            /// <summary>
            /// Socket.Connected reflects the last completed operation, so it can stay true after
            /// the peer has gone until a send or receive fails.
            /// </summary>
            public bool Connect_State()
            {
                return TcpClient.Connected;
            }

            /// <summary>
            /// One buffer reused by every receive; each chunk is copied into its own array before
            /// the next receive is posted.
            /// </summary>
            byte[] Rec_Buffer = new byte[1024];
            /// <summary>
            /// Retries after a failed connect; with the default 2, up to three attempts are made.
            /// Re_Connect_Count is reset only in the constructor, so retries are counted over the
            /// whole life of the object.
            /// </summary>
            public int Re_Connect_Times = 2;
            /// <summary>
            /// Zero-length reads tolerated before reconnecting; the reconnect happens on the read
            /// that pushes the count above this value, e.g. the third with the default 2.
            /// </summary>
            public int Get_Empty_Pack_Max = 2;
            int Get_Empty_Pack_Count = 0;
            /// <summary>
            /// Cleared by the Without_Event close methods, so a receive that fails after such a
            /// close does not raise DisConnect_Event.
            /// </summary>
            bool Is_Do_Event = true;

            public TCP_Comm_Client(IPAddress TcpClient_IP_Address , int PORT)
            {

                if(TcpClient != null)
                    TcpClient.Close();

                TcpClient_IPAddress = TcpClient_IP_Address;
                Port = PORT;
                // An IPv4 stream socket, so the target address must be IPv4.
                TcpClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Re_Connect_Count = 0;
            }

            /// <summary>
            /// Returns at once; the outcome arrives in Get_ServerSocket on another thread, and
            /// End_Point is kept for Send.
            /// </summary>
            public void TCP_BeginConnect()
            {
                IPEndPoint client = new IPEndPoint(TcpClient_IPAddress, Port);
                EndPoint Point = client;
                End_Point = Point;
                TcpClient.BeginConnect(Point, Get_ServerSocket, TcpClient);
            }

            /// <summary>
            /// A closed Socket cannot connect again, so a new one replaces the field; a receive
            /// still pending on the old socket completes with an exception caught in
            /// Rec_Data_Callback.
            /// </summary>
            public void RE_Connect()
            {

                if(TcpClient != null)
                    TcpClient.Close();

                TcpClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint client = new IPEndPoint(TcpClient_IPAddress, Port);
                EndPoint Point = client;
                End_Point = Point;
                TcpClient.BeginConnect(Point, Get_ServerSocket, TcpClient);
            }

            /// <summary>
            /// Sends synchronously on the caller's thread and drops the data without notice when
            /// not connected.
            /// </summary>
            public void Send(byte[] Send_Data)
            {
                if(TcpClient != null && TcpClient.Connected)
                    TcpClient.SendTo(Send_Data, End_Point);
            }

            public event Action DisConnect_Event;
            public event Handle Rec_Data_Handle;
            public event Connect_Handle Connect_Handle_Event;

            /// <summary>
            /// Called by Get_ServerSocket after connecting; the receive is posted on the socket
            /// held in the field at that moment.
            /// </summary>
            public void Begin_Receive()
            {
                if (TcpClient != null)
                {
                    TcpClient.BeginReceive(Rec_Buffer, 0, Rec_Buffer.Length, SocketFlags.None,
                                   new AsyncCallback(Rec_Data_Callback), TcpClient);
                }
            }

            void Rec_Data_Callback(IAsyncResult Result)
            {
                try
                {
                    // EndReceive is called on the current field rather than on Result.AsyncState,
                    // so the field must still hold the socket the receive was posted on.
                    int Length = TcpClient.EndReceive(Result);
                    // Only the received bytes are copied, e.g. a 10-byte read yields a 10-element
                    // array.
                    byte[] Rec_Data = new byte[Length];
                    Array.Copy(Rec_Buffer, 0, Rec_Data, 0, Length);

                    // The handler runs before the zero-length check, so a peer that closes its
                    // side is also reported, as an empty array.
                    if (Rec_Data_Handle != null)
                        Rec_Data_Handle(((IPEndPoint)TcpClient.RemoteEndPoint).Address.ToString(), Rec_Data);

                    if (Length == 0)
                        Get_Empty_Pack_Count++;

                    // Once the limit is exceeded no further receive is posted here; receiving
                    // resumes from Get_ServerSocket when the reconnect succeeds.
                    if(Get_Empty_Pack_Count > Get_Empty_Pack_Max)
                    {
                        // The empty-read counter is reset after the reconnect is started, so the
                        // new connection starts from zero.
                        RE_Connect();
                        Get_Empty_Pack_Count = 0;
                    }
                    else
                    {
                        TcpClient.BeginReceive(Rec_Buffer, 0, Rec_Buffer.Length, SocketFlags.None,
                                  new AsyncCallback(Rec_Data_Callback), TcpClient);
                    }
                }
                catch (Exception)
                {
                    // Raised when EndReceive or posting the next receive fails, for example after
                    // the socket is closed; once Is_Do_Event has been cleared it stays false, so
                    // later failures on this object raise nothing.
                    if(DisConnect_Event != null && Is_Do_Event)
                    {
                        DisConnect_Event();
                        Is_Do_Event = true;
                    }

                    Console.WriteLine("Server Disconnected");
                }
            }

            void Get_ServerSocket(IAsyncResult Result)
            {
                // A failed connect leaves Connected false, and this branch does not call
                // EndConnect, so the connect error itself is not read.
                if (!TcpClient.Connected)
                {
                    if (Re_Connect_Times > Re_Connect_Count)
                    {
                        Console.WriteLine("Connect Unsuccess , Reconnect");
                        RE_Connect();
                        Re_Connect_Count++;
                    }
                    else
                    {
                        // Raised once the retries are used up; the socket is left unconnected.
                        if(DisConnect_Event != null)
                            DisConnect_Event();

                        Console.WriteLine("Can't Connnect");
                    }
                }
                else
                {
                    TcpClient.EndConnect(Result);
                    Console.WriteLine("Connected Serve");
                    Begin_Receive();
                    // Connect_TCP is passed, which is null unless a caller assigned it.
                    if (Connect_Handle_Event != null)
                        Connect_Handle_Event(Connect_TCP);
                }
            }

            /// <summary>
            /// Calls disConnect on CommLibrary.NetCilent.netCilent, ignoring any exception, then
            /// closes the socket; the receive that fails as a result raises DisConnect_Event while
            /// Is_Do_Event is still set.
            /// </summary>
            public void TCP_Close()
            {
                try
                {
                    CommLibrary.NetCilent.netCilent.disConnect();
                }
                catch (Exception)
                {
                }
                
                TcpClient.Close();
            }


            /// <summary>
            /// Clears Is_Do_Event first, so the receive failure caused by the Close below raises no
            /// DisConnect_Event.
            /// </summary>
            public void TCP_Close_Without_Event()
            {
                Is_Do_Event = false;

                try
                {
                    if(CommLibrary.NetCilent.netCilent != null && CommLibrary.NetCilent.netCilent.isConnected())
                        CommLibrary.NetCilent.netCilent.disConnect_TCPCC();
                }
                catch (Exception)
                {
                }

                TcpClient.Close();
            }

            /// <summary>
            /// Same as TCP_Close_Without_Event but leaves CommLibrary.NetCilent.netCilent
            /// untouched.
            /// </summary>
            public void NetCilent_TCP_Close_Without_Event()
            {
                Is_Do_Event = false;

                TcpClient.Close();
            }
        }

        /// <summary>
        /// Listens from the constructor, accepts clients in a loop, stores each accepted socket
        /// under its remote endpoint text, and receives from them, raising Rec_Data_Handle with
        /// each chunk. ClientSocket tracks the latest accepted, addressed or receiving client and
        /// is the target of Send(byte[]).
        /// </summary>
        public class TCP_Comm_Sever
        {
            public delegate void Handle(byte[] Rec_Data);

            //---------------------------------------------

            Socket TcpSever;
            /// <summary>
            /// Overwritten by accepts, by Send(byte[], string) and by each receive completion, so
            /// it names the most recently active client rather than a fixed one.
            /// </summary>
            Socket ClientSocket;
            IPAddress TcpSever_IPAddress;
            EndPoint End_Point;
            int Port;
            /// <summary>
            /// Keyed by RemoteEndPoint.ToString(), i.e. "address:port", so two connections from one
            /// host get separate entries.
            /// </summary>
            public Dictionary<string, Socket> clientConnectionItems = new Dictionary<string, Socket>();
            public List<string> Socket_IP = new List<string>();
            byte[] Rec_Buffer = new byte[1024];

            

            /// <summary>
            /// Binds and listens with a backlog of 100 during construction, so a busy endpoint
            /// makes the constructor throw SocketException; the first accept is posted here.
            /// </summary>
            public TCP_Comm_Sever(IPAddress TcpSever_IP_Address, int PORT)
            {
                TcpSever_IPAddress = TcpSever_IP_Address;
                Port = PORT;
                TcpSever = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint sever = new IPEndPoint(TcpSever_IP_Address, PORT);
                EndPoint Point = sever;
                End_Point = Point;

                TcpSever.Bind(Point);
                TcpSever.Listen(100);
                TcpSever.BeginAccept(Get_ClientSocket, TcpSever);
            }

            public void Send(byte[] Send_Data)
            {
                if(ClientSocket != null)
                    ClientSocket.Send(Send_Data);
            }

            /// <summary>
            /// Socket_IP here is the parameter, not the list field of the same name. After sending,
            /// the socket becomes ClientSocket and a receive is posted on it.
            /// </summary>
            public void Send(byte[] Send_Data , string Socket_IP)
            {
                if(clientConnectionItems.ContainsKey(Socket_IP))
                {
                    if (clientConnectionItems[Socket_IP] != null)
                    {
                        clientConnectionItems[Socket_IP].Send(Send_Data);
                        ClientSocket = clientConnectionItems[Socket_IP];
                        Begin_Receive();
                    }
                }
            }

            /// <summary>
            /// Sends synchronously to each client in turn; an exception from one socket stops the
            /// loop and reaches the caller.
            /// </summary>
            public void Send_All(byte[] Send_Data)
            {
                foreach (var item in clientConnectionItems.Keys)
                {
                    if(clientConnectionItems[item] != null)
                        clientConnectionItems[item].Send(Send_Data);
                }
            }

            public event Handle Rec_Data_Handle;

            public void Begin_Receive()
            {
                if (ClientSocket != null)
                {
                    ClientSocket.BeginReceive(Rec_Buffer, 0, Rec_Buffer.Length, SocketFlags.None,
                                   new AsyncCallback(Rec_Data_Callback), ClientSocket);
                }
            }

            void Rec_Data_Callback(IAsyncResult Result)
            {
                try
                {
                    // The socket comes from AsyncState, so each client's loop keeps its own socket
                    // even though ClientSocket is overwritten.
                    Socket Client = (Socket)Result.AsyncState;
                    ClientSocket = Client;
                    int Length = Client.EndReceive(Result);
                    byte[] Rec_Data = new byte[Length];
                    Array.Copy(Rec_Buffer, 0, Rec_Data, 0, Length);

                    // The handler is given no client identity, and it is raised with an empty
                    // array when a client closes.
                    if(Rec_Data_Handle != null)
                        Rec_Data_Handle(Rec_Data);

                    // Zero bytes means the client closed its side; it is removed from both
                    // collections, closed, and its loop ends.
                    if (Length == 0)
                    {
                        Remove_Client(Client);
                        return;
                    }

                    Client.BeginReceive(Rec_Buffer, 0, Rec_Buffer.Length, SocketFlags.None,
                                  new AsyncCallback(Rec_Data_Callback), Client);
                }
                catch (Exception)
                {
                    // Other failures, such as a reset connection, end that client's loop without
                    // removing it from the collections.
                    Console.WriteLine("Client Disconnected");
                }
            }

            private void Remove_Client(Socket Client)
            {
                // RemoteEndPoint is read before Close, since a closed socket can no longer report
                // it.
                string Key = Client.RemoteEndPoint.ToString();
                clientConnectionItems.Remove(Key);
                Socket_IP.Remove(Key);
                if (ClientSocket == Client)
                    ClientSocket = null;
                Client.Close();
            }

            void Get_ClientSocket(IAsyncResult Result)
            {
                try
                {
                    ClientSocket = TcpSever.EndAccept(Result);
                    Socket_IP.Add(ClientSocket.RemoteEndPoint.ToString());
                    // Dictionary.Add throws on a duplicate key; the catch then logs it and no
                    // further accept is posted.
                    clientConnectionItems.Add(ClientSocket.RemoteEndPoint.ToString(), ClientSocket);
                    Console.WriteLine("Connected Client");
                    Begin_Receive();
                    // The next accept is posted after the new client is set up; after TCP_Close,
                    // EndAccept throws and the catch ends the accept loop.
                    TcpSever.BeginAccept(Get_ClientSocket, TcpSever);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }

            public void TCP_Close()
            {
                // Iterates a copy of the values so the dictionary may change during the loop; the
                // closed sockets stay in both collections.
                foreach (var item in new List<Socket>(clientConnectionItems.Values))
                {
                    if (item != null)
                        item.Close();
                }

                if(ClientSocket != null)
                {
                    ClientSocket.Close();
                    ClientSocket = null;
                }

                if (TcpSever != null)
                {
                    TcpSever.Close();
                    TcpSever = null;
                }
            }
        }

        /// <summary>
        /// Opens one serial port with 8 data bits, no parity and one stop bit, and republishes
        /// incoming bytes through DataReceived_event on thread-pool tasks. InitCOM must run before
        /// the other methods, which use serialPort directly.
        /// </summary>
        public class SerialPortManager
        {
            public static SerialPortManager SPM;

            public SerialPort serialPort = null;
            /// <summary>
            /// When false, bytes are still read from the port but discarded instead of raised.
            /// </summary>
            public bool is_rec_data = true;

            public bool InitCOM(string PortName)
            {
                serialPort = new SerialPort(PortName, 9600, Parity.None, 8, StopBits.One);
                serialPort.DataReceived += serialPort_DataReceived;
                // DataReceived fires once at least five bytes are waiting, so a shorter message
                // waits until more bytes arrive.
                serialPort.ReceivedBytesThreshold = 5;
                serialPort.ReadBufferSize = 64;
                serialPort.RtsEnable = true;
                // Opening errors are swallowed; the return value reports whether the port ended up
                // open.
                return OpenPort();
            }

            public bool InitCOM(string PortName, int Baudrate)
            {
                serialPort = new SerialPort(PortName, Baudrate, Parity.None, 8, StopBits.One);
                serialPort.DataReceived += serialPort_DataReceived;
                serialPort.ReceivedBytesThreshold = 5;
                serialPort.ReadBufferSize = 64;
                serialPort.RtsEnable = true;
                return OpenPort();
            }

            /// <summary>
            /// Discards unread input and closes; any exception, such as for a port that was never
            /// opened, is ignored and then Close is skipped.
            /// </summary>
            public void ClosePort()
            {
                try
                {
                    serialPort.DiscardInBuffer();
                    serialPort.Close();                   
                }
                catch (Exception)
                {
                    
                }
                
            }

            public void Clear_In_Rec_Buff()
            {
                serialPort.DiscardInBuffer();
            }

            public bool OpenPort()
            {
                try
                {
                    serialPort.Open();                    
                }
                catch
                {

                }

                if (serialPort.IsOpen)
                {
                    return true;
                }                
                else
                {
                    return false;
                }
                    
            }

            public class return_EventArgs : EventArgs
            {
                public string PortName;
                public List<byte> readBuffer = new List<byte>();
            }

            /// <summary>
            /// One holder per read, so each task gets its own buffer instead of sharing one.
            /// </summary>
            public class task_data
            {
                public byte[] readBuffer = new byte[64];
            }

            public EventHandler<return_EventArgs> DataReceived_event { get; set; }

            void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
            {
                try
                {
                    // The 50 ms pause gives more bytes time to arrive before reading; at most 64
                    // bytes are read per event and any remainder raises later events.
                    System.Threading.Thread.Sleep(50);

                    task_data data = new task_data();
                    // The buffer is trimmed to the count returned by Read, so the event carries
                    // only the bytes read.
                    int Count = serialPort.Read(data.readBuffer, 0, data.readBuffer.Length);
                    Array.Resize(ref data.readBuffer, Count);

                    // The handler runs on a task, so events come on another thread and two quick
                    // reads may be delivered out of order.
                    if(is_rec_data)
                        Task.Factory.StartNew((t) =>
                        {
                            // The bytes are copied into a fresh list, e.g. a 7-byte read yields a
                            // 7-element readBuffer.
                            return_EventArgs results = new return_EventArgs();
                            results.PortName = serialPort.PortName;
                            results.readBuffer.Clear();
                            for (int i = 0; i < ((task_data)t).readBuffer.Length; i++)
                            {
                                results.readBuffer.Add(((task_data)t).readBuffer[i]);
                            }

                            if (DataReceived_event != null)
                                DataReceived_event(this, results);

                        }, data);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                }
            }

            /// <summary>
            /// Writes synchronously; a timeout or closed port is logged and not rethrown.
            /// </summary>
            public void SendCommand(byte[] WriteBuffer)
            {
                try
                {
                    serialPort.Write(WriteBuffer, 0, WriteBuffer.Length);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Pings NET_IP followed by 0 to 254, so NET_IP must be a prefix ending in a dot;
        /// responders collect in IP_List and IS_Over signals when every ping has completed.
        /// </summary>
        public class Check_Net_Ping
        {
            public List<string> IP_List = new List<string>();
            /// <summary>
            /// Incremented once per completed ping; IS_Over turns true at 255, so a ping that fails
            /// to start leaves it false.
            /// </summary>
            public int count = 0;
            public bool IS_Over = false;
            public void EnumCompers(string NET_IP)
            {
                try
                {
                    // All 255 pings are in flight together, each with a 2000 ms timeout, and
                    // completions arrive on other threads.
                    for (int i = 0; i < 255; i++)
                    {
                        Ping Pingsender = new Ping();
                        Pingsender.PingCompleted += PingOver;
                        string IP_Add = NET_IP + i.ToString();
                        try
                        {
                            Pingsender.SendAsync(IP_Add, 2000, null);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                catch
                {
                    
                }
            }

            void PingOver(object sender, PingCompletedEventArgs e)
            {
                if (e.Reply.Status == IPStatus.Success)
                {
                    IP_List.Add(e.Reply.Address.ToString());
                }
                count++;
                if (count >= 255 )
                {
                    IS_Over = true;
                }
            }
        }

        /// <summary>
        /// GET and POST helpers that read the whole response body and hand it to an event; the GET
        /// path sets process-wide TLS and certificate-check settings before each request.
        /// </summary>
        public class RS_Http
        {
            public delegate void Handler(byte[] Get_Data);
            public event Handler Post_Handler_Data;
            public event Handler Handler_Get_Data;
            public static RS_Http RS_Https = new RS_Http();

            /// <summary>
            /// Accepts a server certificate only when no policy errors were found.
            /// </summary>
            public bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
            {
                return errors == System.Net.Security.SslPolicyErrors.None;
            }


            public void RS_Http_Get(string Net_Add)
            {
                // ServicePointManager settings apply to the whole process, so they also govern
                // later requests, including POSTs made here.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest HWR_Get = (HttpWebRequest)WebRequest.Create(Net_Add);
                HWR_Get.Method = "GET";           
                HWR_Get.Proxy = null;
                HWR_Get.ContentType = "application/json; charset=UTF-8";             
                HWR_Get.KeepAlive = false;
                // GZip responses are decompressed before the body is read.
                HWR_Get.AutomaticDecompression = DecompressionMethods.GZip;
                HWR_Get.BeginGetResponse(OnResonse_Get, HWR_Get);
            }

            public void RS_Http_Post(string Net_Add, string Json_Data, string Referer)
            {
                // Runs on a task because GetRequestStream blocks; an exception there stays inside
                // the task and no event is raised.
                Task.Factory.StartNew(() =>
                {
                    HttpWebRequest HWR_POST = (HttpWebRequest)WebRequest.Create(Net_Add);
                    HWR_POST.Method = "POST";                    
                    HWR_POST.Referer = Referer;

                    // ContentLength is the UTF-8 byte count, not the character count: "ab" gives
                    // 2, while "aé" gives 3.
                    byte[] PostData = System.Text.Encoding.UTF8.GetBytes(Json_Data);
                    HWR_POST.ContentType = "application/json";
                    HWR_POST.ContentLength = PostData.Length;

                    Stream WS_0 = HWR_POST.GetRequestStream();
                    WS_0.Write(PostData, 0, PostData.Length);
                    HWR_POST.BeginGetResponse(OnResonse_Post, HWR_POST);
                });
            }

            private void OnResonse_Get(IAsyncResult asyncResult)
            {
                WebRequest req = (WebRequest)asyncResult.AsyncState;
                WebResponse res;
                try
                {
                    // Non-success statuses also throw here as WebException and are only logged, so
                    // no event is raised for them.
                    res = req.EndGetResponse(asyncResult);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                    return;
                }
                Stream str = res.GetResponseStream();
                StreamReader sr = new StreamReader(str);
                List<byte> Rec_Data = new List<byte>();
                int i = 1;
                bool is_while = true;
                while (is_while)
                {
                    byte[] buffer = new byte[1];//每次读取一个byte
                    // Reads one byte per call until Read returns 0 at the end of the body, then
                    // raises the event with all bytes.
                    if (str.Read(buffer, 0, 1) == 0)
                    {
                        is_while = false;
                    }
                    else
                    {
                        Rec_Data.Add(buffer[0]);
                        i++;
                    }
                }

                if (Handler_Get_Data != null)
                    Handler_Get_Data(Rec_Data.ToArray());

                if (res != null)
                {
                    res.Close();
                }
            }

            private void OnResonse_Post(IAsyncResult asyncResult)
            {
                WebRequest req = (WebRequest)asyncResult.AsyncState;
                WebResponse res;
                try
                {
                    res = req.EndGetResponse(asyncResult);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                    return;
                }
                Stream str = res.GetResponseStream();
                StreamReader sr = new StreamReader(str);
                List<byte> Rec_Data = new List<byte>();
                int i = 1;
                bool is_while = true;
                while (is_while)
                {
                    byte[] buffer = new byte[1];//每次读取一个byte
                    if (str.Read(buffer, 0, 1) == 0)
                    {
                        is_while = false;
                    }
                    else
                    {
                        Rec_Data.Add(buffer[0]);
                        i++;
                    }
                }

                if (Post_Handler_Data != null)
                    Post_Handler_Data(Rec_Data.ToArray());

                if (res != null)
                {
                    res.Close();
                }
            }
        }

        /// <summary>
        /// Exchanges strings between windows through WM_COPYDATA: SendMessage finds a window by
        /// title and sends a CopyDataStruct, and WndProc, when hooked into a window's message loop,
        /// raises Data_Hanlder for incoming copies.
        /// </summary>
        class Process_RS
        {
            public delegate void Data_Hanlder_D(CopyDataStruct CDS);

            [DllImport("User32.dll", EntryPoint = "FindWindow")]
            extern public static IntPtr FindWindow(string lpClassName, string lpWindowName);

            /// <summary>
            /// Synchronous: returns after the target window has processed the message.
            /// </summary>
            [DllImport("User32.dll", EntryPoint = "SendMessage")]
            private static extern int SendMessage(
                        IntPtr hWnd,                // handle to destination window
                        int Msg,                    // message
                        int wParam,                 // first message parameter
                        ref CopyDataStruct lParam    // second message parameter
                        );

            public static Process_RS PRS;

            /// <summary>
            /// Calls ChangeWindowMessageFilter for WM_COPYDATA so this process can receive that
            /// message from other processes; the result is ignored.
            /// </summary>
            public Process_RS()
            {
                ChangeWindowMessageFilter(WM_COPYDATA, (int)1);
            }

            public const int WM_COPYDATA = 0x004A;
            public const int WM_CLOSE = 0x0010;

            /// <summary>
            /// Sends WM_CLOSE to the window with that title; the empty CopyDataStruct only fills
            /// the ref parameter the import requires.
            /// </summary>
            public void SendMessage_Close(string windowName)
            {
                IntPtr winHandle = FindWindow(null, windowName);
                if (winHandle != IntPtr.Zero)//如果不为空表示已找到
                {
                    CopyDataStruct cpd;
                    cpd.dwData = IntPtr.Zero;
                    cpd.lpData = "";
                    cpd.cbData = System.Text.Encoding.Default.GetBytes("").Length + 1;

                    int i = 0;
                    SendMessage(winHandle, WM_CLOSE, i, ref cpd);
                }
            }

            public void SendMessage(string windowName, string strMsg)
            {
                if (strMsg == null)
                    return;

                IntPtr winHandle = FindWindow(null, windowName);
                if (winHandle != IntPtr.Zero)//如果不为空表示已找到
                {
                    CopyDataStruct cpd;
                    cpd.dwData = IntPtr.Zero;
                    cpd.lpData = strMsg;
                    // cbData is the byte count in the system default ANSI encoding plus one for
                    // the terminating zero that LPStr marshaling appends, e.g. "abc" gives 4.
                    cpd.cbData = System.Text.Encoding.Default.GetBytes(strMsg).Length + 1;

                    int i = 0;
                    // Blocks until the target window has handled the message; nothing is sent when
                    // no window has that title.
                    SendMessage(winHandle, WM_COPYDATA, i, ref cpd);
                }
            }

            public event Data_Hanlder_D Data_Hanlder;

            public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
            {
                if (msg == WM_COPYDATA)
                {
                    // Marshals the struct back; lpData is copied into a managed string, so the
                    // handler's copy stays valid after the message returns.
                    CopyDataStruct mystr = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));

                    if(Data_Hanlder != null)
                        Data_Hanlder(mystr);
                }
                return hwnd;
            }
            
            /// <summary>
            /// Field order and types must match the native COPYDATASTRUCT layout for SendMessage
            /// and PtrToStructure to marshal it correctly.
            /// </summary>
            public struct CopyDataStruct
            {
                public IntPtr dwData;
                public int cbData;
                [MarshalAs(UnmanagedType.LPStr)]
                public string lpData;
            }

            [DllImport("user32")]
            public static extern bool ChangeWindowMessageFilter(uint msg, int flags);
        }

        public static class Get_Mac
        {
            [DllImport("Iphlpapi.dll")]

            static extern int SendARP(int dest, int host, ref Int64 mac, ref Int32 length);
            [DllImport("Ws2_32.dll")]

            static extern Int32 inet_addr(string ip);
            /// <summary>
            /// Looks up the MAC of a remote IPv4 host via ARP and returns it as six
            /// hyphen-separated hex pairs, or "0" if an exception is caught.
            /// </summary>
            public static string getRemoteMac(string remoteIP)
            {

                string localIP = "";

                // Connecting a UDP socket sends nothing but makes the operating system choose the
                // local address it would route from, which is read back.
                using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0))
                {
                    s.Connect("8.8.8.8", 65530);
                    IPEndPoint ipEndPoint = s.LocalEndPoint as IPEndPoint;
                    localIP = ipEndPoint.Address.ToString();
                }
                // inet_addr returns the address in network byte order, the form SendARP takes.
                Int32 ldest = inet_addr(remoteIP); //client ip

                Int32 lhost = inet_addr(localIP);  // local ip

                try

                
                {
                    Int64 macinfo = new Int64();
                    Int32 len = 6;
                    int res = SendARP(ldest, 0, ref macinfo, ref len);
                    // Byte k of the MAC sits in bits 8k to 8k+7 of macinfo, first byte lowest; for
                    // example macinfo 0x060504030201 gives 01-02-03-04-05-06.
                    string macStr1 = (macinfo % 256).ToString("X2");
                    string macStr2 = ((macinfo >> 8) % 256).ToString("X2");
                    string macStr3 = ((macinfo >> 16) % 256).ToString("X2");
                    string macStr4 = ((macinfo >> 24) % 256).ToString("X2");
                    string macStr5 = ((macinfo >> 32) % 256).ToString("X2");
                    string macStr6 = ((macinfo >> 40) % 256).ToString("X2");
                    string macString = macStr1 + "-" + macStr2 + "-" + macStr3 + "-" + macStr4 + "-" + macStr5 + "-" + macStr6;
                    return macString;
                }

                catch (Exception err)

                {
                    Console.WriteLine("Error:{0}", err.Message);
                }

                // Reached only when an exception was caught above; the result is then the string
                // "0".
                return 0.ToString();

            }
        }
    }
}
