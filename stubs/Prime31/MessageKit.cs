// Stand-in for Prime31 MessageKit: observer tables keyed by message id, one table per payload type.
// Adding the same delegate twice keeps one; observers may remove themselves while a post runs.
using System;
using System.Collections.Generic;

namespace Prime31.MessageKit
{
    internal static class ObserverTable<TAction> where TAction : class
    {
        internal static readonly Dictionary<int, List<TAction>> Table = new Dictionary<int, List<TAction>>();

        static ObserverTable()
        {
            MessageKitManager.Clearers.Add(() => Table.Clear());
        }

        internal static void Add(int messageType, TAction handler)
        {
            List<TAction> list;
            if (!Table.TryGetValue(messageType, out list))
            {
                list = new List<TAction>();
                Table[messageType] = list;
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        internal static void Remove(int messageType, TAction handler)
        {
            List<TAction> list;
            if (Table.TryGetValue(messageType, out list))
            {
                list.Remove(handler);
            }
        }

        /// <summary>Walks backwards so a handler that removes itself does not make the next one be skipped.</summary>
        internal static void Post(int messageType, Action<TAction> call)
        {
            List<TAction> list;
            if (!Table.TryGetValue(messageType, out list))
            {
                return;
            }
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (i < list.Count)
                {
                    call(list[i]);
                }
            }
        }
    }

    public static class MessageKitManager
    {
        internal static readonly List<Action> Clearers = new List<Action>();

        public static void clearAllMessageTables()
        {
            foreach (var clear in Clearers)
            {
                clear();
            }
        }
    }

    public static class MessageKit
    {
        public static void addObserver(int messageType, Action handler) { ObserverTable<Action>.Add(messageType, handler); }
        public static void removeObserver(int messageType, Action handler) { ObserverTable<Action>.Remove(messageType, handler); }
        public static void post(int messageType) { ObserverTable<Action>.Post(messageType, h => h()); }
    }

    public static class MessageKit<T>
    {
        public static void addObserver(int messageType, Action<T> handler) { ObserverTable<Action<T>>.Add(messageType, handler); }
        public static void removeObserver(int messageType, Action<T> handler) { ObserverTable<Action<T>>.Remove(messageType, handler); }
        public static void post(int messageType, T param) { ObserverTable<Action<T>>.Post(messageType, h => h(param)); }
    }

    public static class MessageKit<T, U>
    {
        public static void addObserver(int messageType, Action<T, U> handler) { ObserverTable<Action<T, U>>.Add(messageType, handler); }
        public static void removeObserver(int messageType, Action<T, U> handler) { ObserverTable<Action<T, U>>.Remove(messageType, handler); }
        public static void post(int messageType, T first, U second) { ObserverTable<Action<T, U>>.Post(messageType, h => h(first, second)); }
    }
}
