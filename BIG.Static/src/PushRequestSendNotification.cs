/*
 * Holds the fields of a push-notification send request as plain get/set properties. Each property
 * is backed by a field with a default, so a new instance starts with empty collections, a preset
 * channel and a preset icon rather than nulls.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using BIG.Static.Models;

namespace BIG.Static
{
    public class PushRequestSendNotification
    {
        /// <summary>
        /// If serialized with Json.NET's default settings, these lower-case property names are kept
        /// as written, so they become the JSON keys unchanged.
        /// </summary>
        public string app_id
        {
            get { return _app_id; }
            set { _app_id = value; }
        }
        public Dictionary<string, string> headings
        {
            get { return _headings; }
            set { _headings = value; }
        }
        public Dictionary<string, string> contents
        {
            get { return _contents; }
            set { _contents = value; }
        }
        public string channel_for_external_user_ids
        {
            get { return _channel_for_external_user_ids; }
            set { _channel_for_external_user_ids = value; }
        }
        public string[] include_external_user_ids
        {
            get { return _include_external_user_ids; }
            set { _include_external_user_ids = value; }
        }
        public string small_icon
        {
            get { return _small_icon; }
            set { _small_icon = value; }
        }

        public PushRequestButtons[] buttons
        {
            get { return _buttons; }
            set { _buttons = value; }
        }

        private string _app_id = "";
        private Dictionary<string, string> _headings = new Dictionary<string, string>();
        private Dictionary<string, string> _contents = new Dictionary<string, string>();
        private string _channel_for_external_user_ids = "push";
        /// <summary>
        /// These are empty arrays rather than null, so callers can read Length or enumerate without
        /// a null check; the same holds for the buttons array below.
        /// </summary>
        private string[] _include_external_user_ids = new string[] { };
        /// <summary>
        /// This default icon name is sent unless a caller assigns another; the channel above
        /// likewise defaults to "push".
        /// </summary>
        private string _small_icon = "ic_stat_onesignal_default";
        private PushRequestButtons[] _buttons = new PushRequestButtons[] { };

    }

}
