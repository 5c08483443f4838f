/*
 * Remembers one string as a length plus either a hash of it or a date, alongside a separate Value
 * string. TryMatchPrefix and TryMatchPrefixWithDate compare a newer string with what is stored and
 * return only the part to send. That is the whole string when it is shorter or, for the hash
 * variant, when its prefix differs; it is only the tail when it extends the stored length. They
 * return false when nothing changed. On request they refresh the stored length and hash or date to
 * the new string. Value is not part of the comparison and is swapped through ReplaceValue.
 */
using System;

namespace CacheModel
{
    internal class CacheEntry
    {
        #region Fields
        /// <summary>
        /// Length and hash describe the string last accepted. A hash restored from saved data
        /// matches only if GetHashCode gives the same result in the loading process.
        /// </summary>
        private int storedLength = 0;
        private int storedHash = 0;
        private string storedValue = string.Empty;
        private DateTime storedDate = DateTime.MinValue;
        #endregion

        #region Constructors
        /// <summary>
        /// Only fileName is measured and hashed; newFileName is kept as Value untouched.
        /// </summary>
        public CacheEntry(string fileName, string newFileName)
        {
            this.Initialize(fileName);
            this.storedValue = newFileName;
        }
        /// <summary>
        /// Date-based entry: the hash stays 0 and is never compared by the date variant.
        /// </summary>
        public CacheEntry(string fileName, string newFileName, DateTime dateTime)
        {
            this.Initialize(fileName, dateTime);
            this.storedValue = newFileName;
        }
        /// <summary>
        /// Rebuilt from saved numbers, so Value stays empty.
        /// </summary>
        public CacheEntry(int size, int hash)
        {
            this.storedLength = size;
            this.storedHash = hash;
        }
        public CacheEntry(int size, DateTime dateTime)
        {
            this.storedLength = size;
            this.storedDate = dateTime;
        }
        #endregion

        #region Properties
        public int Length
        {
            get { return this.storedLength; }
        }
        public int Hash
        {
            get { return this.storedHash; }
        }
        public DateTime Date
        {
            get { return this.storedDate; }
        }
        public string Value
        {
            get { return this.storedValue; }
            set { this.storedValue = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Hashes the whole string, while TryMatchPrefix later hashes only the first storedLength
        /// characters of a new string. The two match when the new string starts with the old one.
        /// </summary>
        private void Initialize(string fileName)
        {
            this.storedLength = fileName.Length;
            this.storedHash = fileName.GetHashCode();
        }
        private void Initialize(string fileName, DateTime dateTime)
        {
            this.storedLength = fileName.Length;
            this.storedDate = dateTime;
        }

        /// <summary>
        /// When isChangeHash is false the stored length and hash stay as they were, so later calls
        /// compare against the same old string.
        /// </summary>
        private void Refresh(string fileName, bool isChangeHash)
        {
            if (isChangeHash)
            {
                this.Initialize(fileName);
            }
        }
        /// <summary>
        /// The passed date is stored, but neither match method ever reads the stored date.
        /// </summary>
        private void Refresh(string fileName, DateTime dateTime, bool isChangeHash)
        {
            if (isChangeHash)
            {
                this.Initialize(fileName, dateTime);
            }
        }
        #region Public methods
        /// <summary>
        /// Returns the previous Value so the caller can act on what was replaced.
        /// </summary>
        public string ReplaceValue(string newFileName)
        {
            string result = this.storedValue;
            this.storedValue = newFileName;
            return result;
        }
        /// <summary>
        /// Example with stored length 5 for "abcde": "abcdefg" hashes "abcde", matches, returns
        /// "fg" and stores length 7 and the hash of "abcdefg". "abc" is shorter and is returned
        /// whole. "abcde" itself returns false with an empty sendingFileName.
        /// </summary>
        public bool TryMatchPrefix(string fileName, bool isChangeHash, out string sendingFileName)
        {
            int size = fileName.Length;
            sendingFileName = string.Empty;
            if (size < this.storedLength)
            {
                this.Refresh(fileName, isChangeHash);
                sendingFileName = fileName;
                return true;
            }
            // Only the part as long as the stored string is hashed, so appended text does not
            // affect the prefix check.
            string fileNameTrunc = (size > this.storedLength) ? fileName.Substring(0, this.storedLength) : fileName;
            int hash = fileNameTrunc.GetHashCode();
            if (hash != this.storedHash)
            {
                this.Refresh(fileName, isChangeHash);
                sendingFileName = fileName;
                return true;
            }
            if (size > this.storedLength)
            {
                string buff = fileName.Substring(this.storedLength, size - this.storedLength);
                this.Refresh(fileName, isChangeHash);
                sendingFileName = buff;
                return true;
            }
            // Same length and same prefix hash: nothing new, and no refresh happens.
            return false;
        }
        /// <summary>
        /// Compares lengths only, so a string of equal length returns false even if its content or
        /// date differ. With stored length 5, "abcdefg" returns "fg".
        /// </summary>
        public bool TryMatchPrefixWithDate(string fileName, DateTime dateTime, bool isChangeHash, out string sendingFileName)
        {
            int size = fileName.Length;
            sendingFileName = string.Empty;
            if (size < this.storedLength)
            {
                this.Refresh(fileName, dateTime, isChangeHash);
                sendingFileName = fileName;
                return true;
            }
            if (size > this.storedLength)
            {
                string buff = fileName.Substring(this.storedLength, size - this.storedLength);
                this.Refresh(fileName, dateTime, isChangeHash);
                sendingFileName = buff;
                return true;
            }
            return false;
        }
        #endregion
        #endregion
    }
}
