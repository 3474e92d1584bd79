// Stand-in for the Notes/Domino COM classes that LotusMail calls; Notes and its Domino server do not
// run here. Every server is this machine and any password is taken. A database is a file on disk, and
// Send does not route the memo: it lays it into a new numbered folder under mail.box beside that file,
// as memo.txt (one "name: value" line per item) and the files that it embeds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Domino
{
	public enum EOL_TYPE { EOL_NONE }
	public enum MIME_ENCODING { ENC_NONE }
	public enum EMBED_TYPE { EMBED_ATTACHMENT }

	public class NotesSessionClass
	{
		private bool _convertMime=true;

		public bool ConvertMime
		{
			set{_convertMime=value;}
			get{return _convertMime;}
		}

		// The stand-in has no user ID, so any password is taken.
		public void Initialize(string password)
		{
		}

		// Every server name is this machine.
		public NotesDatabase GetDatabase(string server, string file, bool createOnFail)
		{
			return new NotesDatabase(file);
		}

		public NotesStream CreateStream()
		{
			return new NotesStream();
		}
	}

	public class NotesDatabase
	{
		private string _file;
		private bool _isOpen;

		internal NotesDatabase(string file)
		{
			_file=file;
		}

		public bool IsOpen
		{
			get{return _isOpen;}
		}

		public void Open()
		{
			if (!File.Exists(_file)) throw new FileNotFoundException("Database "+_file+" does not exist", _file);
			_isOpen=true;
		}

		public NotesDocument CreateDocument()
		{
			return new NotesDocument(_file);
		}
	}

	public class NotesDocument
	{
		private string _databaseFile;
		// Items stay in the order they are first set; names are case-insensitive.
		private OrderedDictionary<string, object> _items=new OrderedDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private bool _saveMessageOnSend;

		internal NotesDocument(string databaseFile)
		{
			_databaseFile=databaseFile;
		}

		public bool SaveMessageOnSend
		{
			set{_saveMessageOnSend=value;}
			get{return _saveMessageOnSend;}
		}

		// value is a string or a string[]
		public void ReplaceItemValue(string name, object value)
		{
			_items[name]=value;
		}

		public NotesMIMEEntity CreateMIMEEntity(string name)
		{
			NotesMIMEEntity entity=new NotesMIMEEntity();
			_items[name]=entity;
			return entity;
		}

		public NotesRichTextItem CreateRichTextItem(string name)
		{
			NotesRichTextItem item=new NotesRichTextItem();
			_items[name]=item;
			return item;
		}

		public void Send(bool attachForm, ref object recipients)
		{
			if (Text("sendto")=="" && Text("copyto")=="" && Text("BlindCopyto")=="")
				throw new InvalidOperationException("No recipients specified");
			string mailBox=Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_databaseFile)), "mail.box");
			int number=1;
			while (Directory.Exists(Path.Combine(mailBox, number.ToString()))) number++;
			string folder=Directory.CreateDirectory(Path.Combine(mailBox, number.ToString())).FullName;
			StringBuilder memo=new StringBuilder();
			foreach (KeyValuePair<string, object> item in _items)
			{
				memo.Append(item.Key+": "+Text(item.Key)+"\n");
				NotesRichTextItem richText=item.Value as NotesRichTextItem;
				if (richText==null) continue;
				foreach (KeyValuePair<string, byte[]> file in richText.Files)
					File.WriteAllBytes(Path.Combine(folder, file.Key), file.Value);
			}
			File.WriteAllText(Path.Combine(folder, "memo.txt"), memo.ToString());
		}

		// An item as memo.txt shows it: a string[] joined with ';', a missing item empty.
		private string Text(string name)
		{
			object value;
			_items.TryGetValue(name, out value);
			string[] list=value as string[];
			return list!=null ? string.Join(";", list) : Convert.ToString(value);
		}
	}

	public class NotesStream
	{
		private StringBuilder _text=new StringBuilder();

		internal string Text
		{
			get{return _text.ToString();}
		}

		public void WriteText(string text, EOL_TYPE eol)
		{
			_text.Append(text);
		}
	}

	public class NotesMIMEEntity
	{
		private string _content="";

		public void SetContentFromText(NotesStream stream, string contentType, MIME_ENCODING encoding)
		{
			_content=contentType+" "+stream.Text;
		}

		public override string ToString()
		{
			return _content;
		}
	}

	public class NotesRichTextItem
	{
		// embedded files by name
		private OrderedDictionary<string, byte[]> _files=new OrderedDictionary<string, byte[]>();

		internal OrderedDictionary<string, byte[]> Files
		{
			get{return _files;}
		}

		// Reads the file now, and throws when it is missing, as the real call does.
		public void EmbedObject(EMBED_TYPE type, string className, string source, string name)
		{
			_files[Path.GetFileName(source)]=File.ReadAllBytes(source);
		}

		public override string ToString()
		{
			return string.Join(";", _files.Keys);
		}
	}
}
