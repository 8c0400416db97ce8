/*
 * Holds the data model and storage behind a browsing-privacy and password tool, plus a progress
 * window, local-account helpers and NUnit tests. PopupControlList keys one SiteBlock per domain to
 * decide popup blocking and track deletion. Password, bank-account and credit-card entries live in
 * three list classes whose array setters put in a placeholder entry whenever they are given
 * nothing. PasswordDatabase wraps the three lists in a StorageJunction, serializes it as XML
 * through a Rijndael CryptoStream to a file under the user's application-data folder, and reads it
 * back the same way. Lock saves first and only then empties the lists, which is what turns
 * Unlocked false.
 */
using System;
using System.Collections;

using System.Diagnostics;
using System.Windows.Forms;
using System.DirectoryServices;

using System.Xml.Serialization;
using System.Text;
using CheckWire.action;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using CheckWire;
using System.Drawing;
using NUnit.Framework;

namespace ShellManager
{
	[XmlType("PopupControlList",Namespace="www.vendor.example")]
	[XmlInclude(typeof(SiteBlock))]
	public class PopupControlList
	{
	
		private bool _BlockByDefault = true;
		/// <summary>
		/// Maps the domain string from Utilities.GetDomain to its SiteBlock, so each domain has at
		/// most one entry.
		/// </summary>
		private Hashtable _sites = new Hashtable();

		public virtual bool BlockByDefault
		{
			get { return _BlockByDefault ; }
			set { _BlockByDefault = value; }
		}

		private bool _AllowClickPopups = true;
		public virtual bool AllowClickPopups
		{
			get { return _AllowClickPopups ; }
			set { _AllowClickPopups = value; }
		}

		private bool _DeleteTracksByDefault = false;
		public virtual bool DeleteTracksByDefault
		{
			get { return _DeleteTracksByDefault; }
			set { _DeleteTracksByDefault = value; }
		}


		/// <summary>
		/// A domain already in the table only gets LastVisited stamped. A new one gets a SiteBlock
		/// with only Site set. PersonalSettings is told in both cases. A malformed URI throws in
		/// the Uri constructor and is only traced.
		/// </summary>
		public void VisitSite(string uri)
		{
			try
			{
				System.Uri site = new Uri(uri);
				string domain = Utilities.GetDomain(site);
				
				if (_sites.ContainsKey(domain))
				{
					((SiteBlock)_sites[domain]).LastVisited = DateTime.Now;
					PersonalSettings.OnSiteVisited((SiteBlock)_sites[domain]);
				}
				else
				{
					SiteBlock site_block = new SiteBlock();
					site_block.Site = domain;
					_sites[site_block.Site] = site_block;
					PersonalSettings.OnSiteVisited(site_block);
				}
			}
			catch(Exception x)
			{
				Trace.WriteLine(x.ToString());
			}

		}

		/// <summary>
		/// An explicit Allow on the domain's entry always wins. Otherwise the answer is
		/// BlockByDefault, even when an entry exists but does not allow. A URI that cannot be
		/// parsed counts as blocked.
		/// </summary>
		public bool IsSiteBlocked(string uri)
		{
			Trace.WriteLine("checking block for " + uri);

			try
			{
				System.Uri site = new Uri(uri);
				string domain = Utilities.GetDomain(site);
				
				if (_sites.ContainsKey(domain))
				{
					SiteBlock site_block = (SiteBlock)_sites[domain];
					if (site_block.Allow)
						return false;
				}
				return BlockByDefault;
			}
			catch(Exception x)
			{
				Trace.WriteLine(x.ToString());
				return true;
			}

		}


		/// <summary>
		/// Either the entry's own flag or the global default is enough to delete tracks, so a
		/// per-site false cannot override a default of true. A null entry throws here.
		/// </summary>
		public bool IsTrackDeleted(SiteBlock bl)
		{
			if (bl.DeleteTracks)
				return true;
			return DeleteTracksByDefault;
		}

		/// <summary>
		/// The getter sorts a copy of the table by domain key and returns only entries whose
		/// WorthShowing is true.
		/// </summary>
		public SiteBlock[]  Sites
		{
			get 
			{ 
				SortedList sorted = new SortedList(_sites);
				ArrayList al = new ArrayList();

				foreach (SiteBlock sb in sorted.Values)
				{
					if (sb.WorthShowing)
						al.Add(sb);
				}
				return (SiteBlock[])(new ArrayList(al).ToArray(typeof(SiteBlock))); 
			}
			
			// The setter merges into the existing table rather than replacing it; an entry whose
			// Site is already present overwrites the old one, and the last duplicate in the array
			// wins.
			set 
			{ 
				foreach(SiteBlock sb in value)
					_sites[sb.Site] = sb;
			}
		}

		/// <summary>
		/// Returns null for a domain with no entry. Unlike the other lookups, a malformed URI is
		/// not caught and the Uri exception reaches the caller.
		/// </summary>
		public SiteBlock this[string uri]
		{
			get
			{
				System.Uri site = new Uri(uri);
				string domain = Utilities.GetDomain(site);
				return (_sites[domain] as SiteBlock);

			}
		}
	}

	public class PasswordEntry
	{
		private const string Valids = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

		private string _Username;
		public virtual string Username
		{
			get { return _Username ; }
			set { _Username = value; }
		}

		private string _Password;
		public virtual string Password
		{
			get { return _Password ; }
			set { _Password = value; }
		}

		/// <summary>
		/// Draws four random bytes per character and reduces the unsigned value modulo the
		/// 62-character alphabet. For example, a drawn value of 100 gives 100 % 62 = 38, which is
		/// 'C'. A count of zero or less leaves the password empty.
		/// </summary>
		public void RandomizePassword(int chars)
		{
			string text = "";

			byte[] buffer = new byte[4];
			using (RNGCryptoServiceProvider r = new RNGCryptoServiceProvider())
			{
				for(int i=0;i<chars;i++)
				{
					r.GetBytes(buffer);
					text += Valids[(int)(BitConverter.ToUInt32(buffer,0) % (uint)Valids.Length)];
				}
			}
			_Password = text;
		}


		
		private string _Site;
		public virtual string Site
		{
			// Null reads as empty so that Equals, GetHashCode and Name never meet a null site.
			get { if (_Site != null) return _Site; return ""; }
			set { _Site = value; }
		}

		private string _Name;
		public virtual string Name
		{
			// An unnamed entry shows its site instead.
			get { if (_Name == null || _Name.Length==0) return Site; return _Name; }
			set { _Name = value; }
		}

		private string _Notes;
		public virtual string Notes
		{
			get { return _Notes ; }
			set { _Notes = value; }
		}

		/// <summary>
		/// Identity is the site alone, so two entries for the same site are equal whatever their
		/// usernames; PasswordList.Remove relies on this and removes the first entry with a
		/// matching site.
		/// </summary>
		public override bool Equals(object obj)
		{
			PasswordEntry ee = obj as PasswordEntry;
			return (ee!=null && ee.Site.Equals(this.Site));
		} 
		public override int GetHashCode()
		{
			return Site.GetHashCode ();
		}
	}

	public class PasswordList
	{
		/// <summary>
		/// Assigning null runs the setter, so a new list starts with one placeholder entry.
		/// </summary>
		public PasswordList()
		{
			this.Passwords = null;
		}

		private ArrayList _passwords = new ArrayList();

		/// <summary>
		/// The getter returns a fresh array, so changing that array does not change the list. The
		/// setter discards the old contents. If nothing is left afterwards, it adds one placeholder
		/// entry, which also happens when XML deserialization assigns an empty array.
		/// </summary>
		public PasswordEntry[] Passwords
		{
			get { return (PasswordEntry[])_passwords.ToArray(typeof(PasswordEntry)); }
			set
			{
				_passwords = new ArrayList();

				if (value != null)
				{
					foreach (PasswordEntry ss in value)
					{
						this.Add(ss);
					}
				}

				if (_passwords.Count == 0)
				{
					PasswordEntry ss = new PasswordEntry();
					ss.Site = "www.vendor.example";
					ss.Username = "your name";
					ss.Password = "your password";
					_passwords.Add(ss);
				}
			}
		}

		/// <summary>
		/// Returns the live list itself, so edits made through it change this object directly. It
		/// is left out of XML so the entries are written only once, through Passwords.
		/// </summary>
		[XmlIgnore]
		public ArrayList BindHook
		{
			get { return _passwords; }
		}

		/// <summary>
		/// Adds without a duplicate check, unlike the indexed site table.
		/// </summary>
		public void Add(PasswordEntry p)
		{
			this._passwords.Add(p);
		}

		public void Remove(PasswordEntry p)
		{
			this._passwords.Remove(p);
		}

		public void Clear()
		{
			this._passwords.Clear();
		}
	}

	public class AccountList
	{
		/// <summary>
		/// Same pattern as PasswordList: construction goes through the setter and leaves a single
		/// placeholder account.
		/// </summary>
		public AccountList()
		{
			this.Accounts = null;
		}

		private ArrayList _accounts = new ArrayList();

		/// <summary>
		/// Returns a copy on get. On set it replaces the contents and falls back to one placeholder
		/// when the result is empty.
		/// </summary>
		public AccountEntry[] Accounts
		{
			get { return (AccountEntry[])_accounts.ToArray(typeof(AccountEntry)); }
			set
			{
				_accounts = new ArrayList();

				if (value != null)
				{
					foreach (AccountEntry ss in value)
					{
						this.Add(ss);
					}
				}

				if (_accounts.Count == 0)
				{
					AccountEntry ss = new AccountEntry();
					ss.AccountNumber = "your account number";
					_accounts.Add(ss);
				}
			}
		}

		[XmlIgnore]
		public ArrayList BindHook
		{
			get { return _accounts; }
		}

		public void Add(AccountEntry p)
		{
			this._accounts.Add(p);
		}

		public void Remove(AccountEntry p)
		{
			// Removes the first entry whose account number matches, per AccountEntry.Equals.
			this._accounts.Remove(p);
		}

		public void Clear()
		{
			this._accounts.Clear();
		}
	}


	public class CreditCardList
	{
		public CreditCardList()
		{
			this.Accounts = null;
		}

		private ArrayList _accounts = new ArrayList();

		/// <summary>
		/// Holds CreditCardEntry items under the same copy-on-get, replace-on-set and
		/// placeholder-when-empty rules as the other two lists.
		/// </summary>
		public CreditCardEntry[] Accounts
		{
			get { return (CreditCardEntry[])_accounts.ToArray(typeof(CreditCardEntry)); }
			set
			{
				_accounts = new ArrayList();

				if (value != null)
				{
					foreach (CreditCardEntry ss in value)
					{
						this.Add(ss);
					}
				}

				if (_accounts.Count == 0)
				{
					CreditCardEntry ss = new CreditCardEntry();
					ss.AccountNumber = "your account number";
					_accounts.Add(ss);
				}
			}
		}

		[XmlIgnore]
		public ArrayList BindHook
		{
			get { return _accounts; }
		}

		public void Add(CreditCardEntry p)
		{
			this._accounts.Add(p);
		}

		public void Remove(CreditCardEntry p)
		{
			this._accounts.Remove(p);
		}

		public void Clear()
		{
			this._accounts.Clear();
		}
	}


	// this serves as the base for the both bank account and credit card

	public class AccountEntry
	{
		private string _Name;
		public virtual string Name
		{
			get { return _Name ; }
			set { _Name = value; }
		}

		private string _AccountNumber;
		public virtual string AccountNumber
		{
			// Null reads as empty so that equality and hashing on the account number never see
			// null.
			get { if (_AccountNumber != null) return _AccountNumber; return ""; }
			set { _AccountNumber = value; }
		}

		private string _Type;
		public virtual string Type
		{
			get { return _Type ; }
			set { _Type = value; }
		}

		private string _Notes;
		public virtual string Notes
		{
			get { return _Notes ; }
			set { _Notes = value; }
		}

		/// <summary>
		/// Compares account numbers only. Because a CreditCardEntry is also an AccountEntry, a card
		/// and a bank account with the same number compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			AccountEntry ee = obj as AccountEntry;
			return (ee!=null && ee.AccountNumber.Equals(this.AccountNumber));
		} 
		public override int GetHashCode()
		{
			return AccountNumber.GetHashCode ();
		}
	}



	/// <summary>
	/// Inherits equality by account number and adds the card and billing fields as plain stored
	/// strings.
	/// </summary>
	public class CreditCardEntry : AccountEntry
	{
		private string _Expiration;
		private string _Cardholder;
		private string _BillingAddress;
		private string _BillingCity;
		private string _BillingState;
		private string _BillingZip;
		private string _ValidationCode;


		public CreditCardEntry()
		{
		}

		public virtual string Expiration
		{
			get { return _Expiration ; }
			set { _Expiration = value; }
		}
		
		public virtual string Cardholder
		{
			get { return _Cardholder ; }
			set { _Cardholder = value; }
		}
		
		public virtual string BillingAddress
		{
			get { return _BillingAddress ; }
			set { _BillingAddress = value; }
		}
		
		public virtual string BillingCity
		{
			get { return _BillingCity ; }
			set { _BillingCity = value; }
		}
		
		public virtual string BillingState
		{
			get { return _BillingState ; }
			set { _BillingState = value; }
		}
		
		public virtual string BillingZip
		{
			get { return _BillingZip ; }
			set { _BillingZip = value; }
		}
		
		public virtual string ValidationCode
		{
			get { return _ValidationCode ; }
			set { _ValidationCode = value; }
		}
		
	}


	public class ImageFactory : System.ComponentModel.Component
	{
		private System.Windows.Forms.ImageList imgMain;
		private System.ComponentModel.IContainer components;

		public ImageFactory(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public ImageFactory()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Returns the fourteenth image of the resource image list; the ImageList indexer throws if
		/// the list holds fewer.
		/// </summary>
		public System.Drawing.Image People
		{
			get
			{
				return imgMain.Images[13];
			}
		}
		private void InitializeComponent()
		{	
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageFactory));
			this.imgMain = new System.Windows.Forms.ImageList(this.components);
			// 
			// imgMain
			// 
			this.imgMain.ImageSize = new System.Drawing.Size(16, 16);
			this.imgMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgMain.ImageStream")));
			this.imgMain.TransparentColor = System.Drawing.Color.Transparent;

		}

	}
	public class PasswordDatabase
	{
		public PasswordDatabase()
		{
		}

		public PasswordList Passwords = new PasswordList();
		public AccountList Accounts = new AccountList();
		public CreditCardList CreditCards = new CreditCardList();

		private const string IV_GUID = "{53D51E64-2BE0-494b-861F-CE9085460DDB}";
		public bool RefersToSite(string site_navigated)
		{
			try
			{
				System.Uri site = new Uri(site_navigated);
				string host = site.Host;

				foreach(PasswordEntry pe in this.Passwords.Passwords)
					if(pe.Site.IndexOf(host)>=0)
					return true;
				return false;
			} 
			catch(Exception x)
			{
				Trace.WriteLine(x);
				return false;
			}
		}

		/// <summary>
		/// Not serialized. It is true while any password entry is held. Construction and Load leave
		/// at least the placeholder, and Lock's Clear leaves none.
		/// </summary>
		[XmlIgnore]
		public bool Unlocked
		{
			get
			{
				return this.Passwords.Passwords.Length > 0;
			}
		}

		/// <summary>
		/// Saving comes first. Save rethrows on failure, so an exception skips the clearing below.
		/// With a null or empty password the data is saved but kept in memory.
		/// </summary>
		public void Lock(string encryptPassword)
		{
			Save(encryptPassword);
			if (encryptPassword != null && encryptPassword.Length>0)
			{
				this.Passwords.Clear();
				this.Accounts.Clear();
				this.CreditCards.Clear();
			}
		}


		/// <summary>
		/// Builds a 16-byte IV from the fixed GUID constant, so every save and load uses the same
		/// IV.
		/// </summary>
		private static byte[] IV
		{
			get
			{
				Guid g = new Guid(IV_GUID);
				return g.ToByteArray();
			}
		}

		/// <summary>
		/// Takes the ASCII bytes of the password into a 16-byte key. Longer passwords are cut to
		/// their first 16 bytes, and shorter ones are followed by zero bytes. For example, "secret"
		/// fills bytes 0 to 5 and leaves 6 to 15 zero. A null password is treated as empty.
		/// </summary>
		private byte[] MakeKey(string password)
		{
			if (password == null)
				password = "";
			byte[] pw = Encoding.ASCII.GetBytes(password);
			byte[] key = new byte[16];
			Array.Copy(pw,0,key,0,pw.Length < 16 ? pw.Length : 16);
			return key;
		}

		public void Save(string encryptPassword)
		{
			Save(encryptPassword, GetDataFileName());
		}

		/// <summary>
		/// FileMode.Create replaces any existing file. All three lists go into one StorageJunction
		/// so they are written as a single XML document.
		/// </summary>
		public void Save(string encryptPassword, string filename)
		{
			try
			{
				using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
				{
					RijndaelManaged rmgd = new RijndaelManaged();
					using (CryptoStream cs = new CryptoStream(fs, rmgd.CreateEncryptor(MakeKey(encryptPassword), IV), CryptoStreamMode.Write))
					{
						XmlSerializer smith = new XmlSerializer(typeof(StorageJunction));
						StorageJunction junc = new StorageJunction();
						junc.Accounts = Accounts;
						junc.Passwords = Passwords;
						junc.CreditCards = CreditCards;
						smith.Serialize(cs, junc);
						// Writes the final padded cipher block; the stream cannot be decrypted
						// without it.
						cs.FlushFinalBlock();
					}
				}
			}
			catch(Exception x)
			{
				// Thrown on, so that Lock keeps the entries when they could not be saved.
				Trace.WriteLine(x.ToString());
				throw;
			}
		}

		public void Load(string encryptPassword)
		{
			Load(encryptPassword, GetDataFileName());
		}

		/// <summary>
		/// Uses the same key derivation and IV as Save, so only the password that saved the file
		/// decrypts it. On success, all three lists are replaced by the ones read back.
		/// </summary>
		public void Load(string encryptPassword, string filename)
		{
			try
			{
				using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					RijndaelManaged rmgd = new RijndaelManaged();
					using (CryptoStream cs = new CryptoStream(fs, rmgd.CreateDecryptor(MakeKey(encryptPassword), IV), CryptoStreamMode.Read))
					{
						XmlSerializer smith = new XmlSerializer(typeof(StorageJunction));
						StorageJunction junc = smith.Deserialize(cs) as StorageJunction;
						Accounts = junc.Accounts;
						Passwords = junc.Passwords;
						CreditCards = junc.CreditCards;
					}
				}
			}
			catch(FileNotFoundException)
			{
				// no data file - do nothing
			}
			catch(Exception x)
			{
				// A wrong password or a damaged file is the caller's to know.
				Trace.WriteLine(x.ToString());
				throw;
			}
		}

		/// <summary>
		/// The data file is a fixed name directly in the roaming application-data folder, shared by
		/// both Save and Load overloads.
		/// </summary>
		private static string GetDataFileName()
		{
			DirectoryInfo p = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
			return System.IO.Path.Combine(p.FullName,"PasswordArmor.dat");
		}
	}

	/// <summary>
	/// Serves as the XML root object that carries the three lists together through serialization.
	/// </summary>
	public class StorageJunction
	{
		public PasswordList Passwords = new PasswordList();
		public AccountList Accounts = new AccountList();
		public CreditCardList CreditCards = new CreditCardList();
	}


	[TestFixture]
	public class ProcessWatcherTest
	{
		/// <summary>
		/// Kills every running iexplore process before each test, so the watcher only sees the
		/// process this test starts.
		/// </summary>
		[SetUp]
		public void Clean()
		{
			foreach (Process p in Process.GetProcessesByName("iexplore"))
			{
				p.Kill();
			}
		}

		/// <summary>
		/// Starts a browser, kills it after five seconds, and then waits with no timeout. The test
		/// ends only once the ProcessEnded handler sets the event.
		/// </summary>
		[Test]
		public void Start()
		{
			_evt = new ManualResetEvent(false);

			ProcessWatcher watcher = new ProcessWatcher("iexplore");
			watcher.ProcessEnded += new ProcessEndedEvent(pw_ProcessEnded);

			ProcessStartInfo p = new ProcessStartInfo("iexplore.exe");
			Process ie = Process.Start(p);

			// wait a few seconds
			Thread.Sleep(5000);
			ie.Kill();

			_evt.WaitOne();
		}

		private void pw_ProcessEnded(DateTime start, DateTime end)
		{
			_evt.Set();
		}

		private ManualResetEvent _evt;
	}

	public class Status : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Runs RollImage for the life of the form. As a background thread it does not keep the
		/// process alive.
		/// </summary>
		private System.Threading.Thread th = null;
		public bool ExitOnClose  =true;
		private int ct = 0;
		public Status()
		{
			InitializeComponent();
			th = new System.Threading.Thread(new ThreadStart(RollImage));
			th.IsBackground = true;
			th.Start();
		}

		/// <summary>
		/// Loops every 100 ms and marshals each frame change onto the UI thread with Invoke.
		/// Exceptions, such as an Invoke before the window handle exists, are traced and the loop
		/// carries on.
		/// </summary>
		private void RollImage()
		{
			while(true)
			{
				try
				{
					if (this.Visible)
						this.Invoke(new ThreadStart(ImageRoll));
					System.Threading.Thread.Sleep(100);
				}
				catch(Exception x)
				{
					Trace.WriteLine(x.ToString());
				}
			}
		}

		/// <summary>
		/// Advances the frame index and wraps it. With 8 images, ct runs 0 through 7, then goes
		/// back to 0.
		/// </summary>
		private void ImageRoll()
		{
			pictureBox1.Image = imageList1.Images[ct++];
			if (ct >= imageList1.Images.Count)
				ct =0;
			pictureBox1.Invalidate();
		}


		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code


		/// <summary>
		/// Can be called from a worker thread; Invoke runs the label update on the UI thread and
		/// waits for it.
		/// </summary>
		public void EachFileDeleted(string statusMessage)
		{
			
			this.Invoke(new Message(MessageUpdate), new object[]{statusMessage});
		}
		private void MessageUpdate(string statusMessage)
		{
			label1.Text = statusMessage;
			this.Invalidate(true);


		}			
		
		private void Cleanup()
		{
			label1.Text = "";
			this.Invalidate(true);

		}


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Status));
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label1.Location = new System.Drawing.Point(56, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(336, 64);
			this.label1.TabIndex = 0;
			this.label1.Text = "Preparing to Disintegrate...";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Location = new System.Drawing.Point(8, 24);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(40, 32);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;

			// 
			// Status
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(402, 78);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Status";
			this.ShowInTaskbar = false;
			this.Text = "Disintegrator";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Status_Closing);
			this.Activated += new System.EventHandler(this.Status_Activated);
			this.ResumeLayout(false);
		}	
		#endregion

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close ();
		}

		/// <summary>
		/// Stops the animation thread. When ExitOnClose is set, closing the window ends the whole
		/// process with exit code 0.
		/// </summary>
		private void Status_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (th!=null)
				th.Abort();
			if (ExitOnClose)
				Environment.Exit (0);
		}

		private void Status_Activated(object sender, System.EventArgs e)
		{

		}
	}	






	[TestFixture]
	public class UserManagementTest
	{
		/// <summary>
		/// Builds a unique account name from the current tick count, then runs add, group
		/// membership, password change and removal in that order.
		/// </summary>
		[Test]
		public void UserAddDelete()
		{
			string un = "A" + DateTime.Now.Ticks;
			UserManagement.AddTestUser(un);
			UserManagement.AddUserToGroup(un,"Users");
			UserManagement.ChangeUserPasswd(un,"");
			UserManagement.RemoveUser(un);
		}

	}

	public class UserManagement
	{
		public static void AddTestUser(string userName)
		{
			AddUser(userName, "Qwerty12345");
		}

		/// <summary>
		/// Binds to the local machine through the WinNT directory provider. It creates a User
		/// object, sets its password, and only persists the account with CommitChanges.
		/// </summary>
		public static void AddUser(string userName, string passwd)
		{
			string machineName = "WinNT://" + SystemInformation.ComputerName;
			DirectoryEntry localDirectory = new DirectoryEntry(machineName);
			DirectoryEntries users = localDirectory.Children;
			string user = machineName + '/' + userName;
			DirectoryEntry newUser = users.Add(userName, "User");
			newUser.Invoke("SetPassword", new object[]{passwd});
			newUser.CommitChanges();

		}


		/// <summary>
		/// Adds the user to a local group by passing the user's directory path to the group's Add
		/// method.
		/// </summary>
		public static void AddUserToGroup(string user, string group)
		{
			string machineName = "WinNT://" + SystemInformation.ComputerName;  
			DirectoryEntry newUser = new DirectoryEntry(machineName + "/" + user); 
			DirectoryEntry grp; 
			grp = new DirectoryEntry(machineName + "/" + group); 
			grp.Invoke("Add", new object[]{newUser.Path});
		}


		public static void ChangeUserPasswd(string userName, string passwd)
		{
			//get the instance of the local directory (computername/username) and get the children // object
			string machineName = "WinNT://" + SystemInformation.ComputerName;
			DirectoryEntry localDirectory = new DirectoryEntry(machineName);
			DirectoryEntries users = localDirectory.Children;
			string user = machineName + '/' + userName;
			DirectoryEntry foundUser = users.Find(userName);
			if (foundUser!=null)
				foundUser.Invoke("SetPassword", new object[]{passwd});
			foundUser.CommitChanges();
		}


		/// <summary>
		/// Looks the account up among the machine's children and removes it when found; any
		/// directory error is traced rather than thrown.
		/// </summary>
		public static void RemoveUser(string userName)
		{
			try
			{
				//get the instance of the local directory (computername/username) and get the children // object
				string machineName = "WinNT://" + SystemInformation.ComputerName;
				DirectoryEntry localDirectory = new DirectoryEntry(machineName);
				DirectoryEntries users = localDirectory.Children;
				string user = machineName + '/' + userName;
				DirectoryEntry foundUser = users.Find(userName);
				if (foundUser!=null)
					users.Remove(foundUser);
			}
			catch(Exception x)
			{
				Trace.WriteLine(x.ToString());
			}
		}

	}
	[TestFixture]
	public class UtilityTest
	{
		private bool _loadFlag;
		private bool _totallyLoaded;

		[Test]
		public void Domains()
		{
			Assertion.AssertEquals("111.222.333.444", Utilities.GetDomain(new Uri("http://111.222.333.444")));
			Assertion.AssertEquals("ass.com", Utilities.GetDomain(new Uri("http://www.ass.com")));
		}


		/// <summary>
		/// After the first cookie's file is deleted, a Cookie rebuilt from the same cache entry is
		/// expected to report no content.
		/// </summary>
		[Test]
		public void LoadCookies()
		{
			Cookie[] cookies = new Utilities().GetCookies();
			Assertion.Assert(cookies.Length>0);
			Assertion.AssertNotNull("Content is read", cookies[0].Content);
			File.Delete(cookies[0].Name);
			Assertion.AssertNull("A cookie whose file is gone has no content", new Cookie(cookies[0].CacheEntry).Content);
		}


		/// <summary>
		/// Deleting one web track is expected to shrink the next listing.
		/// </summary>
		[Test]
		public void LoadCaches()
		{
			WebTrack[] tracks = new Utilities().GetWebTracks();
			Assertion.Assert(tracks.Length>0);

			WebTrack wt = tracks[0];
			wt.Delete();
			WebTrack[] tracks2 = new Utilities().GetWebTracks();
			Assertion.Assert(tracks.Length>tracks2.Length);
		}

		[Test]
		public void PasswordHistory()
		{
			new Utilities().DeletePasswordHistory();
			new Utilities().DeleteProtectedStorageHistory();
		}
		[Test]
		public void Navigate()
		{
			new Utilities().Navigate("www.microsoft.com");
			new Utilities().Navigate("news.com");
		}
   
		[Test]
		public void Recent()
		{
			Recent[] items = new Utilities().GetRecent();
			Assertion.Assert(items.Length>0);
		}
        
		[Test]
		public void Profiles()
		{
			UserProfile[] items = new Utilities().GetUsers();
			Assertion.Assert(items.Length>0);
		}
        
		[Test]
		public void Files()
		{
			UserProfile[] items = new Utilities().GetUsers();
			new Utilities().GetProfileItems(items[0]);
			Assertion.Assert(items.Length>0);
		}

		/// <summary>
		/// Waits a second before checking, because both flags are only set from the event handlers.
		/// </summary>
		[Test]
		public void ItemLoaded()
		{
			Utilities utils = new Utilities();
			utils.ItemLoaded += new ItemLoaded(Loaded);
			utils.ItemLoadComplete += new ItemLoadComplete(TotallyLoaded);
			UserProfile[] items = utils.GetUsers();
			utils.GetProfileItems(items[0]);

			Thread.Sleep(1000);
			Assertion.Assert(_loadFlag);
			Assertion.Assert(_totallyLoaded);
		}

		[Test]
		public void RegistryUrl()
		{
			RegistryValueItem[] items = new Utilities().GetTypedUrls();
			Assertion.Assert(items.Length>0);
			items = new Utilities().GetRunUrls();
			Assertion.Assert(items.Length>0);
		}

		/// <summary>
		/// With both filter dates set to DateTime.MaxValue, reading recent items is expected to
		/// raise no ItemLoaded event within a second.
		/// </summary>
		[Test]
		public void DateFilter()
		{
			_loadFlag = false;
			Utilities utils = new Utilities();
			utils.ItemLoaded += new ItemLoaded(Loaded);
			utils.SetFilters(true, DateTime.MaxValue, DateTime.MaxValue);
			utils.GetRecent();
			Thread.Sleep(1000);
			Assertion.Assert(!_loadFlag);
		}

		[Test]
		public void DriveListing()
		{
			IList strings =FileTools.GetHardDriveList();
			Assertion.Assert("Should find at least 1 hard drive", strings.Count>0);
			// Expects drive names in the "C:" form, without a trailing backslash.
			Assertion.Assert("Should find c hard drive", strings.Contains("C:"));

		}

        [Test]
        public void SystemFolderListing()
        {
            Utilities utils = new Utilities();
            IList strings = utils.GetSystemFolders();
            Assertion.Assert("Should find at least 3 folders", strings.Count > 2);
            foreach (string s in strings)
            {
                Trace.WriteLine("Found - " + s);
            }
        }

		private void Loaded(DataItem item)
		{
			_loadFlag =true;
		}

		private void TotallyLoaded(DataItem[] items)
		{
			_totallyLoaded = true;
		}

	}
}
