using System;
using LotusMail;

namespace LotusMail.Example
{
	// Arguments: database file, sendto, subject, body, and an optional attachment path.
	class Program
	{
		static void Main(string[] args)
		{
			NotesMail mail=new NotesMail();
			mail.pFile=args[0];
			mail.pSendto=args[1];
			mail.pSubject=args[2];
			mail.pBody=args[3];
			if (args.Length>4) mail.pAttachment=args[4];
			mail.SendMail();
			Console.WriteLine(mail.pIsSucceed ? "sent" : mail.pErrorMessage);
		}
	}
}
