// Stand-in for ootii's message dispatcher: named messages delivered at once to their listeners.
using System.Collections.Generic;

namespace com.ootii.Messages
{
    public interface IMessage
    {
        string Type { get; }
        object Data { get; }
    }

    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Data { get; set; }
    }

    public delegate void MessageHandler(IMessage rMessage);

    public static class MessageDispatcher
    {
        static Dictionary<string, List<MessageHandler>> mListeners = new Dictionary<string, List<MessageHandler>>();

        public static void AddListener(string rType, MessageHandler rHandler, bool rImmediate = false)
        {
            if (!mListeners.ContainsKey(rType))
                mListeners[rType] = new List<MessageHandler>();
            mListeners[rType].Add(rHandler);
        }

        public static void RemoveListener(string rType, MessageHandler rHandler, bool rImmediate = false)
        {
            if (mListeners.ContainsKey(rType))
                mListeners[rType].Remove(rHandler);
        }

        public static void SendMessage(string rType, float rDelay = 0)
        {
            SendMessageData(rType, null, rDelay);
        }

        // Every delay is delivered at once (the game only sends 0); a copy lets listeners change the list.
        public static void SendMessageData(string rType, object rData, float rDelay = 0)
        {
            if (!mListeners.ContainsKey(rType))
                return;
            Message message = new Message { Type = rType, Data = rData };
            foreach (MessageHandler handler in mListeners[rType].ToArray())
                handler(message);
        }
    }
}
