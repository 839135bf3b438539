/*
 * Holds the serializable cross-promotion settings: server address, request config name,
 * credentials, local manifest file name and extension, and download limits. Most getters return
 * fields as set in the inspector. The others derive values, such as the Basic Authorization
 * header, the combined file names, and the folders under StreamingAssets and persistent data.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace TelneDor.Services.Promotion
{
    [Serializable]
    public class CrosspromotionConfig
    {
        [Header("- Server -")]
        [SerializeField]
        private string _severUrl = string.Empty;
        [SerializeField]
        private string _configName = "boolgame";
        [SerializeField]
        private string _auth = "CLIENT_ID:CLIENT_SECRET";

        [Header("- Local -")]
        [SerializeField]
        private string _fileName = "AqqBaMJfITdyW";

        [SerializeField]
        private string _fileExt = ".txt";

        [Header("- Downloading -")]
        [SerializeField]
        private float _idleTime = 5f;

        /// <summary>
        /// Not marked SerializeField, so Unity neither shows nor saves it in the inspector.
        /// Crosspromotion reads it as the limit on simultaneous downloads.
        /// </summary>
        private int _maxConnection = 5;

        public string ServerUrl
        {
            get
            {
                return _severUrl;
            }
        }

        public string ConfigName
        {
            get
            {
                return _configName;
            }
        }

        public string Authorization
        {
            get
            {
                // An empty credential string yields an empty header value. Otherwise the UTF-8
                // text is Base64-encoded with a Basic prefix, so "user:pass" becomes "Basic
                // dXNlcjpwYXNz".
                if (string.IsNullOrEmpty(_auth))
                {
                    return string.Empty;
                }
                return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_auth));
            }
        }

        public float IdleTime
        {
            get
            {
                return _idleTime;
            }
        }

        public int MaxConnection
        {
            get
            {
                return _maxConnection;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        public string FileExt
        {
            get
            {
                return _fileExt;
            }
        }

        public string FileFullName
        {
            get
            {
                return _fileName + _fileExt;
            }
        }

        public string StreamingAssetsPath
        {
            get
            {
                return Path.Combine(Application.streamingAssetsPath, "Crosspromotion");
            }
        }

        public string PersistentFilePath
        {
            get
            {
                return Application.persistentDataPath;
            }
        }

        /// <summary>
        /// Same value as FileFullName; Crosspromotion joins this name with PersistentFilePath for
        /// the saved manifest.
        /// </summary>
        public string PersistentFileName
        {
            get
            {
                return FileName + FileExt;
            }
        }
    }
}
