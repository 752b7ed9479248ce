/*
 * Checks the shared cloud models. A console reply carries a packed object, and a reply holding
 * plain text cannot be unpacked. Error messages join the formatted text, result code, server
 * message, log ID and every exception in the chain. The tests also cover progress texts, the block
 * count for a file hash, and an edit package turned into bytes and read back by XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Torroto.Cloud.Common.Constants;
using Torroto.Cloud.Common.Models;
using Torroto.Cloud.Common.Services;
using Xunit;

namespace Torroto.Tests
{
    public class ModelTests
    {
        [Fact]
        public void ConsoleReplyPacksAndUnpacksObject()
        {
            // FromMessage carries the message's ID over to the reply.
            CloudConsoleReply reply = CloudConsoleReply.FromMessage(new CloudConsoleMessage { MessageID = "m1" });
            reply.PackObject(new ClientFileHashOutput { File = "a.vhd", CloudLength = 42, CompareResults = new byte[] { 1, 0, 1 } });

            ClientFileHashOutput back = reply.UnpackObject<ClientFileHashOutput>();

            Assert.Equal("m1", reply.MessageID);
            Assert.Equal("a.vhd", back.File);
            Assert.Equal(42, back.CloudLength);
            Assert.Equal(new byte[] { 1, 0, 1 }, back.CompareResults);
        }

        [Fact]
        public void UnpackingPlainReplyThrows()
        {
            // The text is valid XML but was never packed, so unpacking must throw exactly
            // Exception.
            CloudConsoleReply reply = new CloudConsoleReply { ReplyText = "<ClientFileHashOutput />" };
            Assert.Throws<Exception>(() => reply.UnpackObject<ClientFileHashOutput>());
        }

        [Fact]
        public void ErrorMessageAddsResultCodeMessageLogIdAndExceptions()
        {
            BaseOutputWithException output = new BaseOutputWithException
            {
                Result = OperationResultCode.ExistingSession,
                Message = "server said no",
                ErrorLogID = "log-7",
                Exception = new InvalidOperationException("outer", new TimeoutException("inner"))
            };

            // The format string and its arguments produce the first line; the parts after it are
            // checked one by one.
            string text = output.GetErrorMessage("Backup {0} failed", "daily");

            Assert.StartsWith("Backup daily failed", text);
            Assert.Contains("The operation failed with error code: " + OperationResultCode.GetStringForResultCode(OperationResultCode.ExistingSession), text);
            Assert.Contains("server said no", text);
            Assert.Contains("See error log: log-7", text);
            Assert.Contains("System.InvalidOperationException - outer", text);
            // The inner exception is listed as well as the outer one, each as its type name, " - "
            // and its message.
            Assert.Contains("System.TimeoutException - inner", text);
            Assert.False(output.IsSuccess);
        }

        [Fact]
        public void ErrorMessageOfPlainFailureHasNoCode()
        {
            BaseOutput output = new BaseOutput { Result = OperationResultCode.Failure };

            string text = output.GetErrorMessage("Failed");

            // A plain Failure adds no code line; the result is just the text and a newline.
            Assert.Equal("Failed" + Environment.NewLine, text);
        }

        [Fact]
        public void ProgressTextsFollowCurrentItem()
        {
            ConsoleTaskStatus status = new ConsoleTaskStatus { CurrentItemProgress = 3, CurrentItemTotal = 8 };
            ConsoleArrayStatusItem idle = new ConsoleArrayStatusItem();

            // 3 of 8 is 37.5 percent, shown as "37%", so the fraction is dropped rather than
            // rounded.
            Assert.Equal("37%", status.ProgressPercentString);
            Assert.Equal("3 bytes of 8 bytes", status.ProgressString);
            // An item with no progress set shows "0%" and empty progress text.
            Assert.Equal("0%", idle.ProgressPercentString);
            Assert.Equal(string.Empty, idle.ProgressString);
        }

        [Fact]
        public void FileHashInputCountsPartialLastBlock()
        {
            // 2049 bytes fill two 1024-byte blocks and spill 1 byte into a third. Exactly 2048
            // bytes gives 2.
            Assert.Equal(3, new ClientFileHashInput { ClientLength = 2049, BlockSize = 1024 }.NumBlocks);
            Assert.Equal(2, new ClientFileHashInput { ClientLength = 2048, BlockSize = 1024 }.NumBlocks);
        }

        [Fact]
        public void PostedEditPackageBytesLoadBack()
        {
            ClientConfigurationEditPackage package = new ClientConfigurationEditPackage { ClientName = "B\u00fcro", ClientConfigXml = "<ClientConfiguration />" };
            // The non-ASCII name must survive TextService's bytes being read by XmlSerializer from
            // a stream.
            byte[] posted = TextService.GetBytes(XmlService.ObjectToXml(package));

            ClientConfigurationEditPackage back = (ClientConfigurationEditPackage)new XmlSerializer(typeof(ClientConfigurationEditPackage)).Deserialize(new MemoryStream(posted));

            Assert.Equal("B\u00fcro", back.ClientName);
            Assert.Equal("<ClientConfiguration />", back.ClientConfigXml);
        }
    }
}
