using System;
using System.Xml.Serialization;
using System.Drawing;

namespace ShellManager {
    /// <summary>
    /// Defines a cachable data entry in the system.  Defines mechanisms
    /// for displaying and deleting items, which is done through overrides
    /// for each differing object.
    /// </summary>
    [Serializable]
    public abstract class DataItem : IComparable {

        protected string _Name;
        protected string _ShortName;
        /// <summary>
        /// Items start selected for deletion.
        /// </summary>
        protected bool _Selected = true;
        protected string _DescriptiveType;
        protected string _Content;
        /// <summary>
        /// LastUsed defaults to construction time.
        /// </summary>
        protected DateTime _LastUsed = DateTime.Now;
        protected Bitmap  _Icon;
        private string _Message;
        
		/// <summary>
        /// Standard identifier, should hash to a unique value
        /// </summary>
        public virtual string Name {
            get {
                return (_Name);
            } 
            set {
                _Name = value;
            }
        }

        /// <summary>
        /// Returns a string that is a user friendly name of the Item
        /// </summary>
        public virtual string ShortName {
            get {
                return _ShortName;
            }
            set {
                _ShortName = value;
            }
        }

        /// <summary>
        /// Latest date the item was used
        /// </summary>
        public virtual DateTime LastUsed {
            get {
                return (_LastUsed);
            }
            set {
                _LastUsed = value;
            }
        }

        /// <summary>
        /// Determines whether the user selected the item for deletion
        /// </summary>
        public virtual bool Selected {
            get {
                return (_Selected);
            }
            set {
                _Selected = value;
            }
        }

        /// <summary>
        /// Descriptive type of Item for UI
        /// </summary>
        public virtual string DescriptiveType {
            get {
                return (_DescriptiveType);
            }
        }

        /// <summary>
        /// Actual content stored within item
        /// </summary>
        public virtual string Content {
            get {
                return (_Content);
            }
        }

        /// <summary>
        /// Icon used to represent the type
        /// </summary>
        public virtual Bitmap Icon {
            get {
                return (_Icon);
            }
            set {
                _Icon = value;
            }
        }
        #region Comparison Overrides
        /// <summary>
        /// An object that is not a DataItem compares as equal (0) rather than throwing.
        /// </summary>
        public int CompareTo (Object obj) {
            DataItem item = obj as DataItem;
            if ( item != null ) 
                return Name.CompareTo (item.Name);

            return 0;
        }

        /// <summary>
        /// Equality, hashing and ordering all use Name, so Name must be non-null before items are
        /// compared or placed in a hash table.
        /// </summary>
        public override bool Equals(Object obj) {
            DataItem item = obj as DataItem;
            return ( item != null && item.Name.Equals ( Name ) );
        }

        public override int GetHashCode () {
            return ( Name.GetHashCode() );
        }
        #endregion

        /// <summary>
        /// Deletes the item.  Very method specific
        /// </summary>
        public virtual void Delete () {
        }

        /// <summary>
        /// Free text with no effect on comparison or deletion.
        /// </summary>
        public virtual string Message {
            get {
                return _Message;
            }
            set {
                _Message = value;
            }
        }
    }


}
