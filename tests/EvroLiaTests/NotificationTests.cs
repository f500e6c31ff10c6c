/*
 * Tests the shared notification manager reached through Notifications.NotificationsManager. Each
 * test registers Client stubs with Add. A stub records each message's code and answers with its On
 * function. Dispose unregisters them and empties the disabled-code set so the next test starts
 * clean. The tests cover delivery in registration order and a false return stopping it, messages
 * queued with the second SendNotification argument, GetData answers, disabled codes, nested
 * notification blocks and the fan-out of Notify.SetButtons.
 */
using System;
using System.Collections.Generic;
using EvroLia;
using Xunit;

namespace EvroLiaTests
{
    public class NotificationTests : IDisposable
    {
        class Client : INotificationClient
        {
            public List<string> Got = new List<string>();
            /// <summary>
            /// The default returns true, which lets delivery go on to the next client.
            /// </summary>
            public Func<INotificationMessage, bool> On = m => true;
            public Guid NtfctnClientId { get; set; }
            public Guid NtfctnGroupId { get; set; }
            public NotificationClientClass NtfctnClass { get; set; }
            public bool HandleNotification(INotificationMessage message)
            {
                // Messages of type NotificationManagerNotificationMessage are left out of Got, so
                // Got holds only the codes the tests compare.
                if (!(message is NotificationManagerNotificationMessage)) Got.Add(message.CodeStr());
                return On(message);
            }
        }

        static INotificationManager Mgr { get { return Notifications.NotificationsManager; } }
        readonly List<Client> clients = new List<Client>();

        Client Add(Func<INotificationMessage, bool> on = null)
        {
            var c = new Client();
            if (on != null) c.On = on;
            clients.Add(c);
            Mgr.AddNotificationClient(c);
            return c;
        }

        public void Dispose()
        {
            // The manager is shared, so clients left registered would go on receiving messages in
            // later tests.
            foreach (var c in clients) Mgr.RemoveNotificationClient(c);
            NotificationManager.NotificationMessagesDisabled.Clear();
        }

        static ApplicationNotificationMessage Msg(ApplicationNotificationCode code) { return new ApplicationNotificationMessage(code, null); }

        [Fact]
        public void Clients_ReceiveInOrder_FalseStopsChain()
        {
            var order = new List<int>();
            Add(m => { order.Add(1); return true; });
            // Client 2 returns false for application messages, so the third client never gets one;
            // SendNotification still returns true.
            Add(m => { order.Add(2); return !(m is ApplicationNotificationMessage); });
            var last = Add();
            // Entries made while the clients were being registered are dropped, so only the send
            // below is counted.
            order.Clear();
            Assert.True(Mgr.SendNotification(Msg(ApplicationNotificationCode.ancSetButtons)));
            Assert.Equal(new[] { 1, 2 }, order);
            Assert.Empty(last.Got);
        }

        [Fact]
        public void QueuedDuringSend_DeliveredAfter()
        {
            // With true as second argument the message is queued: ancRefreshCaption reaches c only
            // after ancSetButtons has passed every client.
            Add(m => { if (m.CodeStr() == "ancSetButtons") Mgr.SendNotification(Msg(ApplicationNotificationCode.ancRefreshCaption), true); return true; });
            var c = Add();
            Mgr.SendNotification(Msg(ApplicationNotificationCode.ancSetButtons));
            Assert.Equal(new[] { "ancSetButtons", "ancRefreshCaption" }, c.Got);
        }

        [Fact]
        public void QueuedDuringFlush_DeliveredInTheSameFlush()
        {
            Add(m =>
            {
                if (m.CodeStr() == "ancSetButtons") Mgr.SendNotification(Msg(ApplicationNotificationCode.ancRefreshCaption), true);
                // A message queued while the queue is being delivered joins the same delivery, so
                // ancProjectOpened arrives before the next direct send, ancProjectNew.
                if (m.CodeStr() == "ancRefreshCaption") Mgr.SendNotification(Msg(ApplicationNotificationCode.ancProjectOpened), true);
                return true;
            });
            var c = Add();
            Mgr.SendNotification(Msg(ApplicationNotificationCode.ancSetButtons));
            Mgr.SendNotification(Msg(ApplicationNotificationCode.ancProjectNew));
            Assert.Equal(new[] { "ancSetButtons", "ancRefreshCaption", "ancProjectOpened", "ancProjectNew" }, c.Got);
        }

        [Fact]
        public void GetData_FirstAnswer()
        {
            Add();
            Add(m => { m.RetData = "first"; return true; });
            Add(m => { m.RetData = "second"; return true; });
            // The first client sets no RetData; GetData returns "first", from the earliest client
            // that set one, not the later "second".
            Assert.Equal("first", Mgr.GetData(Msg(ApplicationNotificationCode.ancSetButtons)));
        }

        [Fact]
        public void DisabledCode_NotDelivered()
        {
            var c = Add();
            // The disabled set holds code strings; a listed code reaches no client while other
            // codes still do.
            NotificationManager.NotificationMessagesDisabled.Add("ancSetButtons");
            Mgr.SendNotification(Msg(ApplicationNotificationCode.ancSetButtons));
            Mgr.SendNotification(Msg(ApplicationNotificationCode.ancRefreshCaption));
            Assert.Equal(new[] { "ancRefreshCaption" }, c.Got);
        }

        [Fact]
        public void IsNtfctnDone_OncePerBlock()
        {
            // Outside a block the answer is false. Blocks nest: the first ask inside is false,
            // later asks before the outer End are true, and after the outer End it is false again.
            Assert.False(Mgr.IsNtfctnDone("x"));
            Mgr.BeginNtfctnsBlock();
            Mgr.BeginNtfctnsBlock();
            Assert.False(Mgr.IsNtfctnDone("x"));
            Mgr.EndNtfctnsBlock();
            Assert.True(Mgr.IsNtfctnDone("x"));
            Mgr.EndNtfctnsBlock();
            Assert.False(Mgr.IsNtfctnDone("x"));
        }

        [Fact]
        public void SetButtons_ReachesSheetProjectViewAndApplication()
        {
            Guid proj = Guid.NewGuid();
            var got = new List<string>();
            Add(m => { var s = m as SheetNotificationMessage; if (s != null && s.ProjId == proj) got.Add(s.CodeStr()); return true; });
            Add(m => { var p = m as ProjectViewNotificationMessage; if (p != null && p.ProjId == proj) got.Add(p.CodeStr()); return true; });
            Add(m => { if (m is ApplicationNotificationMessage) got.Add(m.CodeStr()); return true; });
            // One call yields a sheet code, a project view code and an application code, in that
            // order, the first two carrying proj.
            Notify.SetButtons(proj);
            Assert.Equal(new[] { "dncSetButtons", "pncSetButtons", "ancSetButtons" }, got);
        }
    }
}
