/*
 * Checks that XmlService.ObjectsEqual notices edits made after Copy(), and that Copy is deep
 * enough to leave the copy untouched. It also checks that blank XML reads as null and that
 * CloneTask gives each clone a new ID and name, copying the destination only when asked.
 * ConsoleMessageClient is driven against a fake service that records which destination was asked
 * for and which messages were dismissed. That shows each message is fetched, dismissed once and
 * routed to the user or control queue.
 */
using System.Collections.Generic;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;
using Torroto.Core.Services;
using Xunit;

namespace Torroto.Tests
{
    /// <summary>
    /// The parts of the client and server consoles that load without WPF: unsaved-change
    /// detection, task cloning and console messages.
    /// </summary>
    public class ConsoleTests
    {
        [Fact]
        public void CopiedConfigurationShowsUnsavedEdits()
        {
            ClientConfiguration config = new ClientConfiguration();
            config.Tasks.Add(new BackupTaskConfiguration { Name = "Daily" });
            // The copy is taken before any edit, so it acts as the saved state.
            ClientConfiguration original = config.Copy();

            Assert.True(XmlService.ObjectsEqual(original, config));
            config.Tasks[0].Name = "Nightly";
            Assert.False(XmlService.ObjectsEqual(original, config));
            // The copy still holds the old name, so the task list was copied item by item and not
            // shared.
            Assert.Equal("Daily", original.Tasks[0].Name);

            ServerConfiguration server = new ServerConfiguration();
            server.Arrays.Add(new BackupArrayConfiguration { Name = "Array 1" });
            ServerConfiguration originalServer = server.Copy();
            Assert.True(XmlService.ObjectsEqual(originalServer, server));
            // An edit two levels down, in the array's NetworkConfig, must still count as a
            // difference.
            server.Arrays[0].NetworkConfig.CertificateName = "backup.example";
            Assert.False(XmlService.ObjectsEqual(originalServer, server));
        }

        [Fact]
        public void BlankEditPackagePartReadsAsMissing()
        {
            // An empty string deserializes to null rather than throwing.
            Assert.Null(XmlService.ObjectFromXml<ServerConfiguration>(""));
        }

        [Fact]
        public void CloneGetsNewIdAndNameAndKeepsDestinationOnlyWhenAsked()
        {
            BackupTaskConfiguration source = new BackupTaskConfiguration { Name = "Daily" };
            source.ExcludeFiles.Add("*.tmp");
            source.Destination.ArrayName = "Array 1";

            CloneTaskOutput withDestination = source.CloneTask(new CloneTaskInput { SourceTask = source, NewTaskName = "Copy", CloneDestination = true });
            // CloneDestination is left at its default here, and the clone's ArrayName comes out
            // null.
            CloneTaskOutput withoutDestination = source.CloneTask(new CloneTaskInput { SourceTask = source, NewTaskName = "Copy 2" });

            Assert.True(withDestination.CloneSuccess);
            Assert.NotEqual(source.ID, withDestination.Clone.ID);
            // Every clone gets its own ID, even when made from the same source.
            Assert.NotEqual(withDestination.Clone.ID, withoutDestination.Clone.ID);
            Assert.Equal("Copy", withDestination.Clone.Name);
            // Exclusion patterns are carried over to the clone.
            Assert.Equal(new[] { "*.tmp" }, withDestination.Clone.ExcludeFiles);
            Assert.Equal("Array 1", withDestination.Clone.Destination.ArrayName);
            Assert.Null(withoutDestination.Clone.Destination.ArrayName);
            // Cloning leaves the source's name unchanged.
            Assert.Equal("Daily", source.Name);
        }

        [Fact]
        public void ConsoleMessagesAreSortedAndDismissedOnce()
        {
            FakeMessageService service = new FakeMessageService();
            service.Pending.Add(new ConsoleMessage { MessageID = "1", MessageCode = 0, MessageText = "Hello" });
            service.Pending.Add(new ConsoleMessage { MessageID = "2", MessageCode = 100, ObjectID = "task-1" });
            ConsoleMessageClient client = new ConsoleMessageClient(ConsoleMessageDestination.ClientConsole, service);

            client.GetNewMessages();
            // The second call finds Pending empty, because dismissing removed both messages.
            // Dismissed therefore holds each ID once.
            client.GetNewMessages();

            Assert.Equal(ConsoleMessageDestination.ClientConsole, service.AskedFor);
            Assert.Equal(new[] { "1", "2" }, service.Dismissed);
            // The code 0 message lands in the user queue and the code 100 message in the control
            // queue. Each queue returns null once it is drained.
            Assert.Equal("Hello", client.GetNextUserMessage().MessageText);
            Assert.Null(client.GetNextUserMessage());
            Assert.Equal("task-1", client.GetNextControlMessage().ObjectID);
            Assert.Null(client.GetNextControlMessage());
        }

        /// <summary>
        /// Stands in for the real message service and records what the client asks for and
        /// dismisses.
        /// </summary>
        private class FakeMessageService : IConsoleMessageService
        {
            public readonly List<ConsoleMessage> Pending = new List<ConsoleMessage>();
            public readonly List<string> Dismissed = new List<string>();
            public ConsoleMessageDestination AskedFor;

            public GetConsoleMessagesOutput GetConsoleMessages(GetConsoleMessagesInput input)
            {
                AskedFor = input.Destination;
                // A new list is returned, so dismissals that remove from Pending do not change the
                // list the client is going through.
                return new GetConsoleMessagesOutput { Messages = new List<ConsoleMessage>(Pending) };
            }

            public void DismissMessage(string sMessageID)
            {
                Dismissed.Add(sMessageID);
                // Dismissing also removes the message, so later fetches no longer return it.
                Pending.RemoveAll(m => m.MessageID == sMessageID);
            }
        }
    }
}
