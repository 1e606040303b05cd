/*
 * Holds the header of a saved multi-channel configuration and reads one back from a JSON file: its
 * identity, name, creation time and the channel list as text. LoadProfile reports success through
 * its return value and hands the header out through its out parameter, which is null whenever it
 * returns false.
 */
using VALBERA.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using SelreFen.IO.Log;

namespace VALBERA.App.MultiChannelController.Base
{
    public class MultiChannelHeader
    {
        #region data member
        private Guid _guid;
        private string _name;
        private DateTime _CreateTime;
        /// <summary>
        /// Starts empty, so a header whose channel list was never set still yields an empty string
        /// rather than null.
        /// </summary>
        private string _channels = string.Empty;
        private string _DateFormat;
        private string _TimeFormat;
        #endregion

        #region property
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public string Name
        {

            get { return _name; }
            set { _name = value; }
        }

        public DateTime CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
        /// <summary>
        /// FunctionType
        /// </summary>
        public string Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }

        public string DateFormat
        {
            get { return _DateFormat; }
            set { _DateFormat = value; }
        }

        public string TimeFormat
        {
            get { return _TimeFormat; }
            set { _TimeFormat = value; }
        }
        #endregion

        /// <summary>
        /// Returns false when the file doesn't exist, when deserialization yields null (for
        /// instance a file containing just null), or when reading or parsing throws, such as on
        /// malformed JSON. The exception is swallowed.
        /// </summary>
        public static bool LoadProfile(string filePath, out MultiChannelHeader jsonProfile)
        {
            jsonProfile = null;
            try
            {
                if (!File.Exists(filePath))
                    return false;
                JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
                // With TypeNameHandling.None any type metadata in the file is ignored, so the
                // result is always built as a plain MultiChannelHeader.
                jsonSerializerSettings.TypeNameHandling = TypeNameHandling.None;
                StreamReader streamReader = new StreamReader(filePath, Encoding.UTF8);
                string json = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();
                jsonProfile = JsonConvert.DeserializeObject(json, typeof(MultiChannelHeader), jsonSerializerSettings) as MultiChannelHeader;
                return !(jsonProfile == null);
            }
            catch (Exception ex)
            {
                return false;
            }

        }
    }
}
