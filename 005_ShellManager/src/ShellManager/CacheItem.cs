/*
 * Concrete DataItem kinds that a cleaner lists and removes: browser cache and history entries,
 * cookies, recent files, profile files, registry values and stored web settings. WebTrack groups a
 * site's cache and registry items and deletes them together, collecting failures. UserProfile and
 * SiteBlock are plain records outside that hierarchy. Each item fills its display fields in its
 * constructor and removes its data in an overridden Delete, mostly by handing off to DeleteHelper
 * or Utilities. Items that wrap a CacheEntry take Name, LastUsed and the site from that entry
 * rather than from DataItem's fields.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing;
using CheckWire.action;

namespace ShellManager {

    public class CacheItem : DataItem {
        public CacheEntry CacheEntry;

        public CacheItem  (CacheEntry entry) {
            CacheEntry = entry;
        }

        public override string Name {
            get {
                    // Name comes from the entry's local file and the setter discards its value, so
                    // DataItem equality and hashing for these items follow the local file name.
                    return (CacheEntry.LocalFileName);
            }
            set {
            }
        }

        public override DateTime LastUsed {
            get {
                return CacheEntry.LastAccessDate;
            }
        }

        public string Domain {
            get {
                if ( CacheEntry.SourceUrlName.IndexOf("Visited:") > -1 ) {
                    string domain = CacheEntry.SourceUrlName.Substring(CacheEntry.SourceUrlName.IndexOf("@") + 1);
                    return ( Utilities.GetDomain( new Uri(domain) ) );
                }
                return ( Utilities.GetDomain ( new Uri(CacheEntry.SourceUrlName) ) );
            }
        }

        public string Site {
            get {
                // Same split as Domain, but the raw text is returned without parsing it as a Uri,
                // so it does not throw on malformed URLs.
                if ( CacheEntry.SourceUrlName.IndexOf("Visited:") > -1 ) {
                    string domain = CacheEntry.SourceUrlName.Substring(CacheEntry.SourceUrlName.IndexOf("@") + 1);
                    return ( domain );
                }
                return ( CacheEntry.SourceUrlName );
            }
        }

        public override void Delete () {
            DeleteHelper dh = new DeleteHelper();
            // The local file is wiped first, then the cache index entry is removed by its source
            // URL.
            dh.DeleteFile ( CacheEntry.LocalFileName, false );
            Utilities.DeleteUrlCacheEntryW ( CacheEntry.SourceUrlName );
        }
    }

    /// <summary>
    /// Specific item dealing with a web trach
    /// </summary>

    public class WebTrack : DataItem {
        public ArrayList CacheItems = new ArrayList ();
        public ArrayList RegistryItems = new ArrayList ();

        public WebTrack (string site) {
            // The site becomes Name, so two tracks for the same site compare equal under
            // DataItem.Equals.
            Name = site;
        }

        /// <summary>
        /// Clears all history, then removes each tracked item. An item that fails is traced and
        /// the others are still removed; the last failure is then thrown to the caller.
        /// </summary>
        public override void Delete () {
            Exception failure = null;

            // This outer try covers creating the history object and ClearHistory; if either fails,
            // no item below is removed and that exception is thrown at the end.
            try {
                UrlHistory hist = new UrlHistory ();
                IUrlHistoryStg2 hist2 = hist as IUrlHistoryStg2;
                hist2.ClearHistory ();
                
                // Every element must be a CacheItem. History entries are removed from the history
                // store by their Site, so History.Delete, which calls ClearHistory, is not invoked
                // for them.
                foreach ( CacheItem cE in CacheItems ) {
                    try {
                        if ( cE is History ) {
                            hist2.DeleteUrl ( cE.Site, 0 );
                        }
                        else {
                            cE.Delete();
                        }
                    }
                    catch ( Exception ex ) {
                        System.Diagnostics.Trace.WriteLine (ex);
                        failure = ex;
                    }
                }

                // RegistryItems must hold only RegistryValueItem. Other types throw
                // InvalidCastException, which the catch below records.
                foreach ( RegistryValueItem rvi in RegistryItems ) {
                    try {
                        rvi.Delete();
                    }
                    catch ( Exception ex ) {
                        System.Diagnostics.Trace.WriteLine (ex);
                        failure = ex;
                    }
                }
            }
            catch ( Exception ex ) {
                System.Diagnostics.Trace.WriteLine (ex);
                failure = ex;
            }
            if ( failure != null )
                throw failure;
        }

        public override string DescriptiveType {
            get {
                return ( "Web Track" );
            }
        }

        public override DateTime LastUsed {
            get {
                return base.LastUsed;
            }
            set {
                // Keeps the earliest time assigned: if 09:00 is set, it is stored; a later set to
                // 11:00 leaves 09:00. The field starts at construction time, so later values never
                // replace it.
                base.LastUsed = ( value <= base.LastUsed ? value : base.LastUsed );
            }
        }
    }

    /// <summary>
    /// User profile information on system
    /// </summary>

    public class UserProfile {
        /// <summary>
        /// One static factory shared by all profiles.
        /// </summary>
        private static ImageFactory _images = new ImageFactory ();
        public string Path;
        public string UserName;
        protected bool _Selected = true;

        public UserProfile ( string path, string username) {
            Path = path;
            UserName = username;
        }

        public virtual string ShortName {
            get {
                return (UserName);
            } 
            set {
                UserName = value;
            }
        }

        /// <summary>
        /// Determines whether or not this object is selected for deletion,
        /// user has the ability to change this
        /// </summary>

        public virtual bool Selected {
            get {
                return (_Selected);
            }
            set {
                _Selected = value;
            }
        }

        public virtual Bitmap Icon {
            get {
                // Each get returns a new Bitmap copied from the shared image, which the caller
                // owns and may dispose.
                return ( new Bitmap ( _images.People ) );
            }
        }
    }

    [Serializable]
    public class StatusItem : DataItem {

        public StatusItem (string text) {
            // Only ShortName is set, and Delete stays DataItem's empty one, so deleting a status
            // row removes nothing.
            ShortName = text;
        }
    }

    [Serializable]
    public class UserProfileItem : DataItem {
        public UserProfileItem (System.IO.FileSystemInfo fi) {
            _Name = fi.FullName;
            _ShortName = fi.Name;
            LastUsed = fi.LastAccessTime;
            _Selected = true;
            // GetInfo fills the icon and type description through out parameters for the full
            // path.
            Utilities.GetInfo ( fi.FullName, out _Icon, out _DescriptiveType);
        }

        public override void Delete () {
            DeleteHelper dh = new DeleteHelper(true);
            dh.WipeDelete ( _Name ) ;
        }
    }

    [Serializable]
    public class Cookie : CacheItem {
        private string _Identifier;
        public Cookie(CacheEntry entry) : base(entry) {
            // Runs during construction, after the base constructor has stored the entry whose file
            // it reads.
            ReadCookie();
        }

        private void ReadCookie () {
            try {
                // FileShare.ReadWrite lets the file be opened while another process holds it open
                // for writing. The first line is skipped, the second becomes Identifier and the
                // rest becomes Content.
                using ( System.IO.FileStream fScan = new System.IO.FileStream ( CacheEntry.LocalFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite) ) {
                    System.IO.StreamReader sr = new System.IO.StreamReader(fScan);
                    sr.ReadLine();
                    _Identifier = sr.ReadLine();
                    _ShortName = _Name;
                    _Content = sr.ReadToEnd();
                }
            }
            catch ( Exception ex ) {
                // A read failure is only traced; the cookie is still created, with Identifier and
                // Content left null.
                System.Diagnostics.Trace.WriteLine (ex);
            }
        }

        public override string Content {
            get {
                // Null when ReadCookie could not read the file. Newlines become spaces for one-line
                // display.
                return (_Content == null ? null : _Content.Replace("\n", " " ) );
            }
        }

        public virtual string Identifier {
            get {
                return ( _Identifier );
            } 
            set {
                _Identifier = value;
            }
        }
    }

    [Serializable]
    public class Recent : DataItem {

        public Recent ( System.IO.FileInfo fi) {
            LastUsed = fi.LastAccessTime;
            _Name = fi.FullName;
            _ShortName = fi.Name;
            Utilities.GetInfo ( _Name, out _Icon, out _DescriptiveType);
        }

        /// <summary>
        /// Used implicitly by RegistryValueItem, which sets its own fields instead of reading a
        /// file.
        /// </summary>
        public Recent() {
        }

        public override void Delete () {
            DeleteHelper dh = new DeleteHelper();
            dh.WipeDelete ( _Name ) ;
        }
    }

    [Serializable]
    public class History : CacheItem {
        public History ( CacheEntry ent ) : base ( ent ) {
        }

        public override void Delete() {
            // Clears all history before wiping this entry's local file and cache entry.
            new Utilities().ClearHistory ();
            base.Delete();
        }
    }

    public class RegistryValueItem : Recent {
        private Microsoft.Win32.RegistryKey _key;
        private string _value;

        public RegistryValueItem ( Microsoft.Win32.RegistryKey key, string name ) {
            _value = name;
            _key = key;
            // Name holds the value's data, not its name. The value must exist: GetValue returns
            // null for a missing name, and ToString would then throw.
            Name = key.GetValue ( name ).ToString();
            ShortName = Name;
            _DescriptiveType = "Recent Item";
        }

        public String Value {
            get {
                return _value;
            }
        }

        public Microsoft.Win32.RegistryKey Key {
            get {
                return _key;
            }
        }

        public override void Delete () {
            DeleteHelper dh = new DeleteHelper();
            // Hands DeleteHelper the key and the value name rather than a file path.
            dh.WipeDelete ( _key, _value ) ;
        }
    }

    public class WebPasswords : DataItem {

        public WebPasswords() {
            ShortName = "Web Passwords";
            _DescriptiveType = "Settings";
            _LastUsed = DateTime.Now;
        }

        public override void Delete() {
                Utilities u = new Utilities();
                u.DeletePasswordHistory();
        }
    }

    public class WebForms : DataItem {

        public WebForms() {
            ShortName = "Web Forms";
            _DescriptiveType = "Settings";
            _LastUsed = DateTime.Now;
        }

        public override void Delete() {
            Utilities u = new Utilities();
            u.DeleteProtectedStorageHistory ();
        }
    }

    /// <summary>
    /// A class that represents a site that's blocked on the system,
    /// that the handler does not have access to
    /// </summary>
    [XmlType ( "SiteBlock", Namespace="www.vendor.example") ]
    public class SiteBlock {

        /// <summary>
        /// Allow defaults to false and LastVisited to construction time until set.
        /// </summary>
        private bool _Allowed = false;
        private string _Site;
        private DateTime _LastVisited = DateTime.Now;
        private bool _DeleteTracks;

        public virtual bool Allow {
            get {
                return _Allowed;
            }
            set {
                if (_Allowed == value) return;
                _Allowed = value;
            }
        }

        public virtual string Site {
            get {
                return _Site;
            }
            set {
                _Site = value;
            }
        }

        public virtual DateTime LastVisited {
            get {
                return _LastVisited;
            }
            set {
                _LastVisited = value;
            }
        }

        public virtual bool DeleteTracks {
            get {
                return ( _DeleteTracks );
            }
            set {
                _DeleteTracks = value;
            }
        }

        public bool WorthShowing {
            get {
                // A site qualifies only if it contains a dot after its first character:
                // "example.com" passes, "localhost" and ".com" do not.
                return _Site != null && _Site.IndexOf(".") > 0;
            }
        }
        
    }
}
