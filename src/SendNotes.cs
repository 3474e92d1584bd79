/*
 * Creates a memo document in a Domino mail database and sends it, with recipients, subject, body,
 * flags and an optional attachment taken from properties. Set the properties, call SendMail, then
 * read pIsSucceed and pErrorMessage. SendMail throws nothing to the caller; it records the result
 * in those two properties instead.
 */
using System;
using Domino;

namespace LotusMail
{
	public class SendNotes
	{
		private string _pServer;
		private string _pFile;
		private string _pPassword;
		private string _pSendto;
		/// <summary>
		/// These empty-string defaults let copy, blind copy and attachment be left unset. pSendto,
		/// pSubject and pBody start out null.
		/// </summary>
		private string _pCopyto="";
		private string _pBlindCopyto="";
		private string _pSubject;
		private string _pBody;
		private bool _pEncrypt=false;
		private bool _pReturnReceipt=false;
		private bool _pKeepPrivate=false;
		private string _pAttachment="";
		/// <summary>
		/// When true, the body is written as an HTML MIME part; when false, it is stored as a plain
		/// item.
		/// </summary>
		private bool _pHtmlFormat=true;
		private bool _pIsSucceed;
		/// <summary>
		/// Holds the last exception message. A later successful send does not clear it.
		/// </summary>
		private string _pErrorMessage;

		public SendNotes()
		{
		}

		public string pServer
		{
			set{_pServer=value;}
			get{return _pServer;}
		}
		public string pFile
		{
			set{_pFile=value;}
			get{return _pFile;}
		}
		public string pPassword
		{
			set{_pPassword=value;}
			get{return _pPassword;}
		}
		public string pSendto
		{
			set{_pSendto=value;}
			get{return _pSendto;}
		}
		public string pCopyto
		{
			set{_pCopyto=value;}
			get{return _pCopyto;}
		}
		public string pBlindCopyto
		{
			set{_pBlindCopyto=value;}
			get{return _pBlindCopyto;}
		}
		public string pSubject
		{
			set{_pSubject=value;}
			get{return _pSubject;}
		}
		public string pBody
		{
			set{_pBody=value;}
			get{return _pBody;}
		}
		public bool pEncrypt
		{
			set{_pEncrypt=value;}
			get{return _pEncrypt;}
		}
		public bool pReturnReceipt
		{
			set{_pReturnReceipt=value;}
			get{return _pReturnReceipt;}
		}
		public bool pKeepPrivate
		{
			set{_pKeepPrivate=value;}
			get{return _pKeepPrivate;}
		}
		public string pAttachment
		{
			set{_pAttachment=value;}
			get{return _pAttachment;}
		}
		public bool pHtmlFormat
		{
			set{_pHtmlFormat=value;}
			get{return _pHtmlFormat;}
		}
		public bool pIsSucceed
		{
			set{_pIsSucceed=value;}
			get{return _pIsSucceed;}
		}
		public string pErrorMessage
		{
			set{_pErrorMessage=value;}
			get{return _pErrorMessage;}
		}

		public void SendMail()
		{
			try
			{
				NotesSessionClass notesSession=new NotesSessionClass();
				// This must come before GetDatabase. If it throws, control goes to the catch block
				// with nothing created.
				notesSession.Initialize(_pPassword);
				NotesDatabase NotesDb=notesSession.GetDatabase(_pServer,_pFile,true);
				if (!NotesDb.IsOpen) NotesDb.Open();
				NotesDocument NotesDoc=NotesDb.CreateDocument();
				NotesDoc.ReplaceItemValue("form","memo");
                char[] split     = { ',' };
				//beingset recipient
				if(_pSendto.IndexOf(",")!=-1)
				{
					NotesDoc.ReplaceItemValue("sendto",_pSendto.Split(split));
				}
				else 
					NotesDoc.ReplaceItemValue("sendto",_pSendto);
				//endset
				//beingset carbon copy
				if(_pCopyto.IndexOf(",")!=-1)
				{
					NotesDoc.ReplaceItemValue("copyto",_pCopyto.Split(split));
				}
				else 
					NotesDoc.ReplaceItemValue("copyto",_pCopyto);
				//endset
				//beingset blind carbon copy
				if(_pBlindCopyto.IndexOf(",")!=-1)
				{
					NotesDoc.ReplaceItemValue("BlindCopyto",_pBlindCopyto.Split(split));
				}
				else 
					NotesDoc.ReplaceItemValue("BlindCopyto",_pBlindCopyto);
				//endset
				NotesDoc.ReplaceItemValue("from","Mailmanage@dalbero.com");
				NotesDoc.ReplaceItemValue("subject",_pSubject);
				//beingset: mail body format, plain text or html format
				if(_pHtmlFormat)
				{
					NotesMIMEEntity NotesMimeEntity=NotesDoc.CreateMIMEEntity("Body");
					// ConvertMime stays false while the HTML part is built and returns to true
					// once the content is set.
					notesSession.ConvertMime=false;
					NotesStream NotesStreamObj=notesSession.CreateStream();
					NotesStreamObj.WriteText(_pBody,EOL_TYPE.EOL_NONE);
                    // pBody goes in as HTML in big5, unencoded.
                    NotesMimeEntity.SetContentFromText(NotesStreamObj, "text/html;charset=big5", MIME_ENCODING.ENC_NONE);
					notesSession.ConvertMime=true;
				}
				else
					NotesDoc.ReplaceItemValue("body",_pBody);
				//endset
				//beingset others
				NotesDoc.ReplaceItemValue("Encrypt",(_pEncrypt?"1":""));
				NotesDoc.ReplaceItemValue("ReturnReceipt",(_pReturnReceipt?"1":""));
				NotesDoc.ReplaceItemValue("$keepPrivate",(_pKeepPrivate?"1":""));
				//endset
				//beingset enclosure
				if(_pAttachment!="")
				{
					NotesRichTextItem Attachment=NotesDoc.CreateRichTextItem("attachment");
					Attachment.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT,"",_pAttachment,"");
				}
				// Nothing is saved to the database after sending.
				NotesDoc.SaveMessageOnSend = false;//save email or not 
				//endset
				object recipients="";
				NotesDoc.Send(false,ref recipients);
				_pIsSucceed=true;
			}
			catch(Exception ex)
			{
				_pIsSucceed=false;
				_pErrorMessage=ex.Message;
			}
		}
	}
}
