/*
 * Keeps a newest-first list of server connections, one entry per server name, and saves it to a
 * file named "connections" under FolderConstants.AppDataFolderPath. Add removes any entry whose
 * name matches by TextService.StringsEqual, adds a new entry stamped with
 * DateTimeService.CurrentTime, sorts by TimeStamp descending and saves. Load reads the file back,
 * uses an empty history if loading throws, and sorts again. Each item serializes only the encoded
 * PasswordStorage field, while Password encodes or decodes through TextService on every access.
 */
namespace Torroto.UI.ManagementStudio
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Torroto.Core.ManagementServices;
    

    using Torroto.Core.Services;
    using Torroto.Core.Constants;

    [Serializable()]
    public class ConnectHistoryItem
    {
        public string ServerName;

        /// <summary>
        /// XmlIgnore keeps the plain-text Password out of XML serialization, so only the encoded
        /// PasswordStorage field is written.
        /// </summary>
        [XmlIgnore()]
        public string Password {
            get {
                // Blank or whitespace storage returns an empty string without calling the decoder.
                if (!string.IsNullOrWhiteSpace(PasswordStorage)) {
                    return TextService.DecodePassword(PasswordStorage,true); 
                }
                return string.Empty;
            }
            set
            {
                // A null, empty or whitespace value sets the storage to an empty string instead of
                // encoding it.
                if (!string.IsNullOrWhiteSpace(value)) {
                    PasswordStorage = TextService.CodePassword(value,true);
                } else {
                    PasswordStorage = string.Empty;
                }
            }
        }
        public int Port;
        public DateTime TimeStamp;

        // this is here to keep the password in an encoded state
        public string PasswordStorage;

    }

    [Serializable()]
    public class ConnectHistory 
    {
        public List<ConnectHistoryItem> ConnectionHistory = new List<ConnectHistoryItem>();

		private const string sConnectHistoryFileName = "connections";

        /// <summary>
        /// sPort must hold a whole number; Convert.ToInt32 throws on other text, after any matching
        /// entry has already been removed and before Save runs.
        /// </summary>
        public void Add(string sServerName, string sPassword, string sPort) 
		{
	        ConnectHistoryItem hItem = null;
	        ConnectHistoryItem nhItem = null;

	        hItem = this.GetConnectItem(sServerName);
	        if (hItem != null) 
			{
		        this.ConnectionHistory.Remove(hItem);
	        }
	        nhItem = new ConnectHistoryItem();
	        nhItem.ServerName = sServerName;
	        nhItem.Password = sPassword;
            nhItem.Port = Convert.ToInt32(sPort);
	        nhItem.TimeStamp = DateTimeService.CurrentTime;
	        this.ConnectionHistory.Add(nhItem);
	        // Example: stored stamps 10:00 and 09:00 plus a new 11:00 are ordered 11:00, 10:00,
	        // 09:00.
	        this.ConnectionHistory = (from i in this.ConnectionHistory orderby i.TimeStamp descending select i).ToList();

	        this.Save();
        }

        public ConnectHistoryItem GetConnectItem(string sServerName) 
		{
	        // Returns the first entry whose name matches, or null when none does.
	        return (from item in this.ConnectionHistory where TextService.StringsEqual(sServerName,item.ServerName) select item).FirstOrDefault();
        }

        private void Save() {
            FileService.SaveObject(this,string.Format("{0}\\{1}",FolderConstants.AppDataFolderPath,sConnectHistoryFileName));
        }

        internal static ConnectHistory Load()
        {
            ConnectHistory rHistory = null;
            // Any exception thrown while loading is swallowed, and an empty history takes its
            // place.
            try
            {
                rHistory =  FileService.LoadObject<ConnectHistory>(string.Format("{0}\\{1}", FolderConstants.AppDataFolderPath, sConnectHistoryFileName));
            }
            catch
            {
                rHistory = new ConnectHistory();
            }

            // Sorting after the load gives callers the same newest-first order that Add keeps.
            rHistory.ConnectionHistory = (from i in rHistory.ConnectionHistory orderby i.TimeStamp descending select i).ToList();
            return rHistory;
        
        }

    }
}
