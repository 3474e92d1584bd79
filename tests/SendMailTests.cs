using System;
using System.IO;
using LotusMail;
using Xunit;

namespace LotusMail.Tests
{
	// Each test works in its own folder with an empty database file, and reads the memo that the
	// Domino stand-in lays under mail.box beside it.
	public class SendMailTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test has its own empty folder and
		/// its first send takes folder number 1.
		/// </summary>
		private string _folder=Directory.CreateTempSubdirectory("lotusmail").FullName;

		public SendMailTests()
		{
			File.WriteAllText(Database, "");
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		private string Database
		{
			get{return Path.Combine(_folder, "jdoe.nsf");}
		}

		private string Sent(string name)
		{
			// Send takes the lowest unused number, and the folder starts empty, so this path is
			// right only for the first send.
			return Path.Combine(_folder, "mail.box", "1", name);
		}

		private NotesMail NewMail()
		{
			NotesMail mail=new NotesMail();
			mail.pFile=Database;
			mail.pSendto="ann";
			mail.pSubject="Hello";
			mail.pBody="<b>Hi</b>";
			return mail;
		}

		[Fact]
		public void PlainTextMemoGoesToEveryRecipient()
		{
			NotesMail mail=NewMail();
			mail.pHtmlFormat=false;
			mail.pSendto="ann,bob";
			mail.pCopyto="cy";
			mail.pBlindCopyto="dee";
			mail.pBody="Hi";
			mail.SendMail();
			Assert.True(mail.pIsSucceed, mail.pErrorMessage);
			// Lines keep the order in which items were first set. "ann,bob" comes out as "ann;bob"
			// because a string[] item is joined with ';'. Flags left false show an empty value.
			Assert.Equal("form: memo\nsendto: ann;bob\ncopyto: cy\nBlindCopyto: dee\nfrom: Mailmanage@dalbero.com\n"
				+"subject: Hello\nbody: Hi\nEncrypt: \nReturnReceipt: \n$keepPrivate: \n", File.ReadAllText(Sent("memo.txt")));
		}

		[Fact]
		public void HtmlIsTheDefaultBody()
		{
			NotesMail mail=NewMail();
			mail.SendMail();
			Assert.True(mail.pIsSucceed, mail.pErrorMessage);
			// A MIME entity prints as its content type, a space, then the streamed text.
			Assert.Contains("Body: text/html;charset=big5 <b>Hi</b>", File.ReadAllLines(Sent("memo.txt")));
		}

		[Fact]
		public void AttachmentAndFlagsAreSent()
		{
			string report=Path.Combine(Directory.CreateDirectory(Path.Combine(_folder, "files")).FullName, "report.txt");
			File.WriteAllBytes(report, new byte[] { 1, 2, 3 });
			NotesMail mail=NewMail();
			mail.pAttachment=report;
			mail.pEncrypt=true;
			mail.pKeepPrivate=true;
			mail.SendMail();
			Assert.True(mail.pIsSucceed, mail.pErrorMessage);
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Sent("report.txt")));
			string[] memo=File.ReadAllLines(Sent("memo.txt"));
			Assert.Contains("Encrypt: 1", memo);
			Assert.Contains("ReturnReceipt: ", memo);
			Assert.Contains("$keepPrivate: 1", memo);
			Assert.Contains("attachment: report.txt", memo);
		}

		[Theory]
		[InlineData("missing attachment")]
		[InlineData("no sendto")]
		[InlineData("missing database")]
		public void FailureIsReportedNotThrown(string fault)
		{
			NotesMail mail=NewMail();
			if (fault=="missing attachment") mail.pAttachment=Path.Combine(_folder, "none.txt");
			if (fault=="no sendto") mail.pSendto=null;
			if (fault=="missing database") mail.pFile=Path.Combine(_folder, "none.nsf");
			mail.SendMail();
			Assert.False(mail.pIsSucceed);
			Assert.False(string.IsNullOrEmpty(mail.pErrorMessage));
			// With no mail.box folder at all, each fault must have stopped the send before Send
			// made its numbered folder.
			Assert.False(Directory.Exists(Path.Combine(_folder, "mail.box")));
		}

		[Fact]
		public void SendNotesSendsAMemoToo()
		{
			SendNotes mail=new SendNotes();
			mail.pFile=Database;
			mail.pSendto="ann";
			mail.pSubject="Hello";
			mail.pBody="<b>Hi</b>";
			mail.SendMail();
			Assert.True(mail.pIsSucceed, mail.pErrorMessage);
			Assert.Contains("Body: text/html;charset=big5 <b>Hi</b>", File.ReadAllLines(Sent("memo.txt")));
		}
	}
}
