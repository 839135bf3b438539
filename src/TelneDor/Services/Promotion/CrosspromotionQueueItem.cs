/*
 * Tracks one pending texture download for a manifest item state, together with its last error.
 * Crosspromotion sets WebRequest while a request is in flight and sets Error when one fails.
 * Waiting holds the item back for 5 seconds after each error. SetReady hands a finished texture to
 * the state and saves it to the state's persistent path.
 */
using UnityEngine;
using UnityEngine.Networking;
using TelneDor.Utilities;

namespace TelneDor.Services.Promotion
{
    public class CrosspromotionQueueError
    {
        public enum QueueError
        {
            None,
            NoInternetConnection,
            DownloadFiled,
            Invalid
        }

        public QueueError Error;

        public int StatuCode;

        public string Message;
    }

    public class CrosspromotionQueueItem
    {

        CrosspromotionQueueError _lastError;

        float _lastErrorTime = 0;

        public UnityWebRequest WebRequest;
        public CrosspromotionQueueItem(CrosspromotionManifestItemState state, CrosspromotionResType resType)
        {
            State = state;
            ResType = resType;
        }

        public CrosspromotionManifestItemState State { private set; get; }

        public CrosspromotionResType ResType { private set; get; }

        public CrosspromotionQueueError Error
        {
            get
            {
                return _lastError;
            }
            set
            {
                _lastError = value;
                // Only non-null errors record the time, so clearing Error ends Waiting at once.
                if (_lastError != null)
                {
                    _lastErrorTime = Time.time;
                    Debug.Log($"QueueItemError:{JsonUtility.ToJson(_lastError)}");
                }
            }
        }

        public bool IsVaild
        {
            get
            {
                return State.IsVaild;
            }
        }

        public bool Waiting
        {
            get
            {
                // Time.time is scaled game time, so the 5-second wait stretches when timeScale is
                // lowered and does not advance while timeScale is 0.
                return _lastError != null && Time.time < _lastErrorTime + 5;
            }
        }

        public bool Cached
        {
            get
            {
                return State.Cached(ResType);
            }
        }

        public bool Downloading
        {
            get
            {
                return WebRequest != null;
            }
        }

        public string GetTextureUrl(CrosspromotionResType resType)
        {
            if(IsVaild)
            {
                return State.GetTextureUrl(resType);
            }
            return string.Empty;
        }

        public void SetReady(Texture2D texture2D)
        {
            State.SetReady(ResType, texture2D);
            string filePath = State.GetPersistentFilePath(ResType);
            // The texture is not saved when the state returns no path, for example when
            // CombineUnder rejected it.
            if(!string.IsNullOrEmpty(filePath))
            {
                texture2D.SaveTo(filePath);
            }
        }
    }
}
