/*
 * Holds a list of observer components for each notification name. Posting a name calls, on each
 * observer, the first instance method found with that name, searching from its own type up through
 * its base types. Observers must be added before the post they should hear. Observers are not
 * removed on request; destroyed ones are dropped at the next post. An exception in one observer
 * reaches the poster and stops the calls to the observers after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using IxlaVel.Gaming.Engine;
using UnityEngine;

/// <summary>
/// Delivers named notifications: each observer of a name has its method of that name called, at
/// any access level, with the notification's data when the method takes one parameter, and as a
/// coroutine when it returns IEnumerator. Observers whose object was destroyed are skipped.
/// </summary>
public class NotificationCentre : SingletonAuto<NotificationCentre>
{
    /// <summary>
    /// The key is the notification name, and each list holds no component twice.
    /// </summary>
    Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
        {
            list = new List<Component>();
            observers.Add(name, list);
        }
        // Adding the same observer again is ignored, so it is called once per post.
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(new Notification(sender, name));
    }

    public void PostNotification(Notification notification)
    {
        List<Component> list;
        if (!observers.TryGetValue(notification.name, out list))
        {
            return;
        }
        // Unity's == null is true for destroyed components, so these are removed from the list for
        // good.
        list.RemoveAll(observer => observer == null);
        // Looping over a copy lets an observer call AddObserver for this name during its own call
        // without breaking the loop.
        foreach (Component observer in list.ToArray())
        {
            if (observer == null)
            {
                continue;
            }
            MethodInfo method = FindMethod(observer.GetType(), notification.name);
            if (method == null)
            {
                continue;
            }
            object result;
            try
            {
                // A method without parameters gets no arguments. A one-parameter method gets the
                // data, even when it is null. Data of the wrong type makes Invoke throw
                // ArgumentException.
                result = method.Invoke(observer, method.GetParameters().Length == 1 ? new object[] { notification.data } : null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the observer's own exception with its stack instead of the reflection
                // wrapper. The throw after it is never reached; it only lets result count as
                // assigned.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            // The coroutine runs on the observer, so it stops if that observer is destroyed or its
            // object is deactivated.
            if (result is IEnumerator)
            {
                ((MonoBehaviour)observer).StartCoroutine((IEnumerator)result);
            }
        }
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        // DeclaredOnly makes each type list only its own methods, so a method declared in a
        // derived type is found before a base type's method of the same name.
        for (; type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Methods with more than one parameter are skipped. Among same-named methods in
                // one type, the first one that GetMethods returns is used, and that order is not
                // guaranteed.
                if (method.Name == name && method.GetParameters().Length <= 1)
                {
                    return method;
                }
            }
        }
        return null;
    }
}
