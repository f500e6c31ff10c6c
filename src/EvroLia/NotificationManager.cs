/*
 * Routes notification messages to registered clients through one shared manager reached via
 * Notifications.NotificationsManager. SendNotification hands a message to a snapshot of the
 * clients in registration order until one returns false; a send made with addToQueue inside
 * another send waits in a queue that the outermost send flushes after its own delivery. GetData
 * walks the clients the same way but stops at the first one that fills RetData. BeginNtfctnsBlock
 * and EndNtfctnsBlock nest a span in which IsNtfctnDone lets callers act on each code only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroLia
{
    public static class Notifications
    {
        /// <summary>
        /// Created once on first use of the class; every caller of NotificationsManager shares this
        /// instance and its client list.
        /// </summary>
        private static INotificationManager m_NotificationsManager = new NotificationManager();
        public static INotificationManager NotificationsManager
        {
            get { return m_NotificationsManager; }
        }
    }

    public class NotificationManager : INotificationManager
    {
        /// <summary>
        /// When false, SendNotification drops every message and still returns true.
        /// </summary>
        public static bool NotificationManagerEnabled = true;
        /// <summary>
        /// Holds CodeStr values; any message whose code name equals an entry is dropped, whatever
        /// its message type.
        /// </summary>
        public static List<string> NotificationMessagesDisabled = new List<string>();

        List<INotificationClient> m_NotificationClientsEx = new List<INotificationClient>(); //Clients that manage notifications

        /// <summary>
        /// Messages sent with addToQueue while another send is running wait here until the
        /// outermost send flushes them.
        /// </summary>
        List<INotificationMessage> m_NotificationMessagesQueue = new List<INotificationMessage>();
        /// <summary>
        /// Depth of SendNotification calls on the stack; 1 means only the outermost call is
        /// running.
        /// </summary>
        int m_SendingNotificationCntr = 0;
        /// <summary>
        /// Nesting depth of BeginNtfctnsBlock calls; only the outermost pair creates and discards
        /// m_BlockNtfctnsData.
        /// </summary>
        int m_NtfctnsBlockCntr = 0;
        /// <summary>
        /// Codes already reported through IsNtfctnDone in the current block; null outside any
        /// block.
        /// </summary>
        List<string> m_BlockNtfctnsData;

        public NotificationManager()
        {

        }

        /// <summary>
        /// Registering an instance that is already listed does nothing. A client with a non-empty
        /// id first replaces any earlier client with the same id and group id, so at most one such
        /// client per id and group stays registered.
        /// </summary>
        public void AddNotificationClient(INotificationClient client)
        {
            if(client==null) return;

            IEnumerable<INotificationClient> retList = from nc in m_NotificationClientsEx
                                                       where nc == client
                                                       select nc;
            if(retList.Count()>0) return;

            if(client.NtfctnClientId != Guid.Empty) 
                m_NotificationClientsEx.RemoveAll(nc => nc.NtfctnClientId == client.NtfctnClientId && nc.NtfctnGroupId == client.NtfctnGroupId);

            m_NotificationClientsEx.Add(client);
            // Sent through the shared manager rather than this instance; when they are the same,
            // the new client is already listed and receives its own nmncClientAdded.
            Notifications.NotificationsManager.SendNotification(new NotificationManagerNotificationMessage(NotificationManagerNotificationCode.nmncClientAdded, client));
        }

        /// <summary>
        /// Only an instance that is currently registered is removed; clients hear
        /// nmncRemovingClient while it is still listed, and a client that is a Control then gets
        /// ilUIUtils.CallBeforeDestruction.
        /// </summary>
        public void RemoveNotificationClient(INotificationClient client)
        {
            if(client ==null) return;

            IEnumerable<INotificationClient> retList = from nc in m_NotificationClientsEx
                              where nc==client
                              select nc;
            INotificationClient nfdClient = retList.FirstOrDefault();
            if(nfdClient==null) return;
            try
            {
                Notifications.NotificationsManager.SendNotification(new NotificationManagerNotificationMessage(NotificationManagerNotificationCode.nmncRemovingClient, client));
                if (client is System.Windows.Forms.Control)
                    ilUIUtils.CallBeforeDestruction(client as System.Windows.Forms.Control);
            }
            // Any exception from the notification or cleanup is swallowed; the client is removed
            // either way.
            catch { }
            m_NotificationClientsEx.Remove(nfdClient);
        }

        /// <summary>
        /// Drops every client of the given class whose group id matches, without sending
        /// nmncRemovingClient or running the Control cleanup that RemoveNotificationClient
        /// performs.
        /// </summary>
        public void RemoveClassNotifications(NotificationClientClass clientClass, Guid id)
        {
            m_NotificationClientsEx.RemoveAll(nc => nc.NtfctnClass == clientClass && nc.NtfctnGroupId == id);
        }

        void SendNotificationToClients(INotificationMessage message)
        {
            // Walking a copy lets clients add or remove clients while handling the message; a
            // client added during the walk misses this message, and a removed one still gets it if
            // it comes later in the copy.
            List<INotificationClient> nfctnClientsEx = new List<INotificationClient>(m_NotificationClientsEx);
            foreach (var client in nfctnClientsEx)
            {
                //b= true: to continue sending the notification to the rest clients , break it.
                //If there is an "active" client that handles messages , jump out from the for loop( There is no need to send the message any more).
                bool b = client.HandleNotification(message);
                if (!b)
                {
                    break;
                }
            }
        }

        public bool SendNotification(INotificationMessage message)
        {
            return SendNotification(message, false);
        }

        /// <summary>
        /// Returns true on every path, including when the message is dropped or queued, so the
        /// result says nothing about delivery.
        /// </summary>
        public bool SendNotification(INotificationMessage message, bool addToQueue)
        {
            if (!NotificationManagerEnabled) return true;
            // Matches by code name only, so the message type does not matter.
            foreach (string msg in NotificationMessagesDisabled)
                if (msg == message.CodeStr()) return true;

            // Queuing happens only inside another send; with no send running, addToQueue is
            // ignored and the message goes out at once. Example: a client handling message A sends
            // B with addToQueue, the counter is 1, so B waits; after A has reached the clients,
            // the outer call sends B.
            if (addToQueue && m_SendingNotificationCntr > 0)
            {
                m_NotificationMessagesQueue.Add(message);
                return true;
            }
            
            try
            {
                // Raised before delivery so that sends made from within a client see a count above
                // 0.
                m_SendingNotificationCntr++;

                SendNotificationToClients(message);

                //If it is the initial notification message - send all notification messages that were in the queue.
                if (m_SendingNotificationCntr == 1 && m_NotificationMessagesQueue.Count > 0)
                {
                    // If a client throws during the flush, the exception ends it, but the finally
                    // still clears the queue, so the messages not yet sent are dropped rather than
                    // sent by a later call.
                    try
                    {
                        // Messages queued with addToQueue during this flush join the end of the
                        // list and are sent in the same pass; the finally then empties the queue.
                        for (int i = 0; i < m_NotificationMessagesQueue.Count; i++) SendNotificationToClients(m_NotificationMessagesQueue[i]);
                    }
                    finally
                    {
                        m_NotificationMessagesQueue.Clear();
                    }
                }
            }
            finally
            {
                // Lowered in a finally so a throwing client does not leave the count raised, which
                // would make every later addToQueue call queue without a flush.
                m_SendingNotificationCntr--;
            }
            return true;
        }

        /// <summary>
        /// After each client handles the message, a non-null RetData ends the walk and is returned;
        /// a client returning false ends it before RetData is checked, giving null. Unlike
        /// SendNotification, it ignores NotificationManagerEnabled, the disabled list and the
        /// queue.
        /// </summary>
        public object GetData(INotificationMessage message)
        {
            List<INotificationClient> nfctnClientsEx = new List<INotificationClient>(m_NotificationClientsEx);
            foreach (var client in nfctnClientsEx)
            {
                bool b = client.HandleNotification(message);
                if (!b)                
                {
                    break;
                }
                if (message.RetData != null) return message.RetData;
            }
            return null;
        }

        /// <summary>
        /// Only the first Begin creates the list, so a nested block shares the codes recorded by
        /// the outer one.
        /// </summary>
        public void BeginNtfctnsBlock()
        {
            m_NtfctnsBlockCntr++;
            if (m_NtfctnsBlockCntr > 1) return;
            m_BlockNtfctnsData = new List<string>();
        }

        /// <summary>
        /// Each Begin needs a matching End; the list is dropped only when the count falls to 0,
        /// after which IsNtfctnDone answers false again.
        /// </summary>
        public void EndNtfctnsBlock()
        {
            m_NtfctnsBlockCntr--;
            if (m_NtfctnsBlockCntr > 0) return;
            m_BlockNtfctnsData = null;
        }

        /// <summary>
        /// Within one block the first call for a code records it and returns false, and later calls
        /// return true; for example "x" gives false, then true. Outside a block it returns false
        /// and records nothing.
        /// </summary>
        public bool IsNtfctnDone(string code)
        {
            if (m_BlockNtfctnsData == null) return false;
            if (m_BlockNtfctnsData.IndexOf(code) >= 0) return true;

            m_BlockNtfctnsData.Add(code);
            return false;
        }
    }
}
