/*
 * Routes messages by type to subscribed objects. Subscribe records every public method named
 * HandleEvent under the exact type of its first parameter, and holds the subscriber only through a
 * weak reference. Publish calls the handlers for the message's exact runtime type, so no base type
 * or interface is matched. A handler whose subscriber is gone gets removed during the Publish that
 * finds it, and a non-null return value goes to HandlerResultProcessing, which by default does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class NotificationSystem
{
    private class WeakNotificationHandler
    {
        private readonly WeakReference _weakReference;
        private readonly MethodInfo _method;

        public WeakNotificationHandler(object handler, MethodInfo method, bool anyMessage)
        {
            _weakReference = new WeakReference(handler);
            _method = method;
        }

        public bool Handle(object message)
        {
            var target = _weakReference.Target;
			// Equals(null) also catches a destroyed UnityEngine.Object, whose overridden equality
			// reports null while the C# object still exists.
			if (target == null || target.Equals(null))
                return false;

            var result = _method.Invoke(target, new object[] { message });

            if (result != null)
                HandlerResultProcessing(target, result);

            return true;
        }
    }

    private static readonly Dictionary<Type, List<WeakNotificationHandler>> _handlers = new Dictionary<Type, List<WeakNotificationHandler>>();

    public static Action<object, object> HandlerResultProcessing = (target, result) => { };

    public static void Subscribe(object subscriber)
    {
        if (subscriber == null)
            throw new ArgumentNullException("subscriber");

        lock (_handlers)
		{
            foreach (MethodInfo method in subscriber.GetType().GetMethods())
            {
                if (method.Name == "HandleEvent")
                {
                    Type eventType = method.GetParameters()[0].ParameterType;

                    List<WeakNotificationHandler> handlers = null;
                    if (!_handlers.ContainsKey(eventType))
                    {
                        handlers = new List<WeakNotificationHandler>();
                        _handlers.Add(eventType, handlers);
                    }
                    else
                    {
                        handlers = _handlers[eventType];
                    }
                    // Subscribing the same object twice adds its handlers twice, so each message
                    // then reaches it twice.
                    handlers.Add(new WeakNotificationHandler(subscriber, method, false));
                }
            }
		}
    }

    public static void Publish(object message)
    {
        if (message == null)
            throw new ArgumentNullException("message");

        Type messageType = message.GetType();

        List<WeakNotificationHandler> handlers;
        if (_handlers.TryGetValue(messageType, out handlers))
        {
            lock (_handlers)
            {
                // Walking backwards lets RemoveAt drop dead handlers without skipping the next
                // one.
                for (int i = handlers.Count - 1; i >= 0; i--)
                {
                    var handler = handlers[i];
                    if (!handler.Handle(message))
                        handlers.RemoveAt(i);
                }
            }
        }
    }
}
