/*
 * Loads a cross-promotion manifest listing other apps, fetches each app's icon, and exposes the
 * apps whose icons are ready and which are not installed. Start reads a saved server manifest from
 * persistent storage or, failing that, a bundled Resources text asset, applies it through
 * SetMainfest, and then posts to the configured server for a newer one. SetMainfest looks for each
 * icon in StreamingAssets, then in persistent storage, and queues the rest for download. Update
 * starts queued downloads within the connection limit, and DoDownload stores the results and
 * raises BundleLoaded. A newer server manifest is applied the same way, and its raw text replaces
 * the saved file.
 */
using TelneDor.Core;
using TelneDor.Network.HttpClient;
using TelneDor.Utilities;
using TelneDor.Utilities.MiniJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using TelneDor.Model;

namespace TelneDor.Services.Promotion
{
    public class Crosspromotion : Manager<Crosspromotion>
    {
        /// <summary>
        /// Raised once at the end of every SetMainfest call, after _bundles, _queue and _manifest
        /// hold the new manifest, so handlers can call GetPromotionIcons again.
        /// </summary>
        public event Action Loaded;

        /// <summary>
        /// Raised after a queued texture is downloaded and stored on its state; DoDownload passes
        /// that state and the resource type that became ready.
        /// </summary>
        public event Action<CrosspromotionManifestItemState, CrosspromotionResType> BundleLoaded;

        private List<CrosspromotionManifestItemState> _bundles = new List<CrosspromotionManifestItemState>();

        /// <summary>
        /// Pending texture downloads. An item leaves the list only when it is invalid, already
        /// cached or downloaded successfully. After a failure it stays in the list, and Update
        /// retries it once its Waiting period ends.
        /// </summary>
        private List<CrosspromotionQueueItem> _queue = new List<CrosspromotionQueueItem>();

        private float _idleTime;

        protected string LocalFilePath
        {
            get
            {
                return CrosspromotionData.Config.FileName;
            }
        }

        protected string StreamingAssetsPath
        {
            get
            {
                return Path.Combine(Application.streamingAssetsPath, "Crosspromotion");
            }
        }

        protected string PersistentFilePath
        {
            get
            {
                return CrosspromotionData.Config.PersistentFilePath;
            }
        }

        protected string PersistentFileName
        {
            get
            {
                return CrosspromotionData.Config.PersistentFileName;
            }
        }

        /// <summary>
        /// Persistent copy of the last accepted server manifest text; Start reads it first and
        /// CheckUpdateCallback overwrites it.
        /// </summary>
        SaveFile _localDataFile;

        public int Version
        {
            get
            {
                // Reports 0 before any manifest is applied, which is also the version GetParams
                // sends on the first check.
                return _manifest == null ? 0 : _manifest.Version;
            }
        }

        private CrosspromotionManifest _manifest;

        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Start does not check IsValid, so an applied manifest with version 0 or no items leaves
        /// Update idle until a valid server manifest arrives.
        /// </summary>
        protected IEnumerator Start()
        {
            _localDataFile = new SaveFile(PersistentFileName, PersistentFilePath);

            CrosspromotionManifest manifest = null;
            if (_localDataFile.Exists)
            {
                // A saved file whose text is empty or not a JSON object yields null, so the
                // bundled asset below is tried instead.
                manifest = CreateManifest(_localDataFile.Read());
            }

            if (manifest == null)
            {
                // Resources.Load takes the configured FileName without an extension, while the
                // persistent file name adds FileExt.
                TextAsset asset = Resources.Load<TextAsset>(LocalFilePath);
                if(asset != null)
                {
                    manifest = CreateManifest(asset.text);
                }
            }
            
            if (manifest != null)
            {
                // Waiting here ensures _manifest is set before CheckUpdate builds its request, so
                // the server receives the loaded version instead of 0.
                yield return StartCoroutine(SetMainfest(manifest));
            }
            // The update check runs whether or not a local manifest was found.
            StartCoroutine(CheckUpdate());
        }

        protected void Update()
        {
            // No downloads start until a manifest with a positive version and at least one item
            // has been applied.
            if (_manifest == null || !_manifest.IsValid())
            {
                return;
            }

            if (_queue.Count > 0)
            {
                // Counts free connection slots. With MaxConnection 5 and two items holding a
                // WebRequest, count is 3, so at most three more downloads start this frame.
                int count = CrosspromotionData.Config.MaxConnection - _queue.Count(i => i.Downloading);
                if(count > 0)
                {
                    // Picks only items with no request in flight and no recent error, so a failed
                    // item is skipped until its Waiting window has passed.
                    var items = _queue.Where(b => null == b.WebRequest && !b.Waiting).Take(count).ToList();
                    foreach (var item in items)
                    {
                        StartCoroutine(DoDownload(item));
                    }
                }
            }
        }

        private IEnumerator DoDownload(CrosspromotionQueueItem item)
        {
            // Items whose texture is already present or whose state is invalid are dropped without
            // a request.
            if (!item.IsVaild || item.Cached)
            {
                _queue.Remove(item);
                yield break;
            }


            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Setting Error stamps the time, so the item stays queued and Update retries it
                // about 5 seconds later.
                item.Error = new CrosspromotionQueueError { Error = CrosspromotionQueueError.QueueError.NoInternetConnection, Message="NoInternet", StatuCode=-1 };
                item.WebRequest = null;
                yield break;
            }

            var url = item.GetTextureUrl(item.ResType);
            // Only the Icon type maps to a URL. Any other resource type, or an item without an
            // icon URL, ends here with an Invalid error and is retried like other failures.
            if (string.IsNullOrEmpty(url))
            {
                item.Error = new CrosspromotionQueueError { Error = CrosspromotionQueueError.QueueError.Invalid, Message = "Invaild Url", StatuCode = -1 };
                item.WebRequest = null;
                yield break;
            }

            var www = UnityWebRequestTexture.GetTexture(url);
            // Assigning WebRequest before yielding marks the item as Downloading. This counts it
            // against MaxConnection and keeps Update from starting it a second time.
            item.WebRequest = www;
            yield return www.SendWebRequest();
            if (www.isDone)
            {
                if (www.isHttpError || www.isNetworkError)
                {
                    // HTTP and network failures record the message and response code. Clearing
                    // WebRequest frees the slot, and the item is retried after Waiting ends.
                    item.Error = new CrosspromotionQueueError { Error = CrosspromotionQueueError.QueueError.DownloadFiled, Message=www.error, StatuCode = (int)www.responseCode };
                    item.WebRequest = null;
                }
                else
                {
                    item.Error = null;
                    item.WebRequest = null;
                    
                    if(item.State != null)
                    {
                        // SetReady stores the texture on the same state object held in _bundles
                        // and writes it to the persistent icon path, which SetMainfest checks on
                        // later runs before queueing a download.
                        item.SetReady(DownloadHandlerTexture.GetContent(www));
                        _queue.Remove(item);
                        if (BundleLoaded != null)
                        {
                            BundleLoaded(item.State, item.ResType);
                        }
                    }
                }
            }
            else
            {
                // An unfinished request only frees its slot; no error is set, so Update can
                // restart the item on the next frame.
                item.WebRequest = null;
            }
            // The request is disposed on every path that reached SendWebRequest; GetContent has
            // already taken the texture out of it.
            www.Dispose();
        }

        /// <summary>
        /// Builds new state and queue lists for a manifest. For each valid item it tries the
        /// bundled StreamingAssets icon, then the persisted copy, and queues a remote download only
        /// when both are missing. Requests run one item at a time, so the swap below can happen
        /// several frames after the call.
        /// </summary>
        private IEnumerator SetMainfest(CrosspromotionManifest manifest)
        {
            if (manifest != null)
            {
                var bundles = new List<CrosspromotionManifestItemState>();
                var queue = new List<CrosspromotionQueueItem>();
                // Invalid items are still added to the bundle list; GetPromotionIcons filters them out.
                for (int i = 0; i < manifest.Items.Count; i++)
                {
                    CrosspromotionManifestItemState state = new CrosspromotionManifestItemState(manifest.Items[i]);
                    if (state.IsVaild)
                    {
                        Texture2D texture = null;
                        var uri = state.ContentIconFile;
                        if (!string.IsNullOrEmpty(uri))
                        {
                            // The StreamingAssets icon is read through a texture web request
                            // rather than a file read. A failure is only logged, and the
                            // persistent copy is tried next.
                            UnityWebRequest www = UnityWebRequestTexture.GetTexture(uri);
                            yield return www.SendWebRequest();
                            if (www.isDone)
                            {
                                if (www.isHttpError || www.isNetworkError)
                                {
                                    Debug.Log("www " + uri + " error:" + www.error);
                                }
                                else
                                {
                                    texture = DownloadHandlerTexture.GetContent(www);
                                }
                            }
                            www.Dispose();
                        }


                        if(texture == null)
                        {
                            // Falls back to the icon that an earlier DoDownload saved under the
                            // persistent data path.
                            texture = FileUtil.GetTexture(state.PersistentIconFile);
                        }

                        if(texture == null)
                        {
                            queue.Add(new CrosspromotionQueueItem(state, CrosspromotionResType.Icon));
                        }
                        else
                        {
                            state.SetReady(CrosspromotionResType.Icon, texture);
                        }
                    }
                    bundles.Add(state);
                }

                // The lists and _manifest are replaced only after all icon lookups finish, so Update
                // and GetPromotionIcons keep to the old ones until the new list is complete.
                _bundles = bundles;
                _queue = queue;
                _manifest = manifest;
                _manifest.Setup();

                if(Loaded != null)
                {
                    Loaded();
                }
            }
        }

        private IEnumerator CheckUpdate()
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                // WaitUntil checks reachability once per frame, so the post is held until the
                // device reports any network.
                yield return new WaitUntil(() => Application.internetReachability != NetworkReachability.NotReachable);
            }

            print("Crosspromotion start checking update");
            // The body is the JSON from GetParams, sent with the Basic Authorization header built
            // by the config.
            StringContent content = new StringContent(GetParams(), System.Text.Encoding.UTF8, "application/json");
            HttpClient client = new HttpClient();
            client.Headers.Add(System.Net.HttpRequestHeader.Authorization, CrosspromotionData.Config.Authorization);
            // The response is handled later in CheckUpdateCallback; this coroutine ends once the
            // request is posted.
            client.Post(new Uri(CrosspromotionData.Config.ServerUrl), content, CheckUpdateCallback);
        }

        private void CheckUpdateCallback(HttpResponseMessage<string> responseMessage)
        {
            if (responseMessage.IsSuccessStatusCode)
            {
                string content = responseMessage.Data.Trim();
                var manifest = CreateManifest(content);
                // A response replaces the current manifest only if it parses, is valid and has a
                // different version. A lower version number is accepted too, while an equal
                // version is ignored.
                if (manifest != null && manifest.IsValid() && (_manifest == null || Version != manifest.Version))
                {
                    // Captured before StartCoroutine because SetMainfest runs synchronously up to
                    // its first yield. When no item needs a web request it finishes at once, and
                    // Version would already report the new value.
                    var oldVersion = Version;
                    StartCoroutine(SetMainfest(manifest));
                    if (_localDataFile.Exists)
                    {
                        _localDataFile.Delete();
                    }

                    // The raw response text, not a re-serialized manifest, is saved, so Start
                    // parses it the same way on the next launch.
                    _localDataFile.Write(content);

                    LogUpdated(oldVersion, manifest.Version);
                }
            }
            else
            {
                // Non-success responses send the status code and the exception message to
                // analytics and to the log.
                LogCheckUpdateFailed(responseMessage.StatusCode.ToString(), responseMessage.Exception.Message);
            }
        }

        private string GetParams()
        {
            // Produces the request body, for example
            // {"platform":"android","version":"3","bundleid":<this app's
            // identifier>,"configname":"boolgame"} after a version 3 manifest with the default
            // config name is loaded; version is "0" before any manifest is applied.
            return Json.Serialize(new Dictionary<string, string>
            {
                { "platform", "android" },
                { "version", _manifest == null ? "0": _manifest.Version.ToString()},
                { "bundleid", Application.identifier},
                { "configname", CrosspromotionData.Config.ConfigName},
            }).Trim();
        }

        /// <summary>
        /// Returns null for empty text or for text that does not deserialize to a JSON object. An
        /// object without a version or items still yields a manifest, which IsValid later rejects.
        /// </summary>
        protected CrosspromotionManifest CreateManifest(string content)
        {
            print("content:" + content);
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            if(!(Json.Deserialize(content) is Dictionary<string, object> json))
            {
                return null;
            }

            return new CrosspromotionManifest(json);
        }

        public List<CrosspromotionManifestItemState> GetPromotionIcons()
        {
            // Returns a new list of states that are valid, not installed on the device and already
            // holding an icon texture. An item whose icon is still downloading appears only in a
            // later call.
            return _bundles.FindAll((s) => s.NotInstalled && s.ReadyIcon);
        }

        public void Clicked(CrosspromotionManifestItemState state, CrosspromotionType type)
        {
            // Invalid states, including an entry for this app itself, are ignored without logging.
            if (state.IsVaild)
            {
                OpenUrl(state.Id, type.ToString());
                LogClicked(state, type);
            }
        }

        public void OpenUrl(string id, string type)
        {
            if (!string.IsNullOrEmpty(id))
            {
                Application.OpenURL(string.Format("market://details?id={0}&referrer=utm_source%3D{1}%26utm_medium%3D{2}", id, Application.identifier, type));
            }
        }

        #region Log
        /// <summary>
        /// Each logger sends its event only when an analytics manager instance exists; only update
        /// failures are also written to the Unity log.
        /// </summary>
        public void LogCheckUpdateFailed(string statuCode, string message)
        {
            Dictionary<string,object> parameters = new Dictionary<string, object>
            {
                {"statuCode", statuCode },
                {"message", message }
            };

            if (TelneDor.Services.Analystics.AnalysticManager.Instance)
            {
                TelneDor.Services.Analystics.AnalysticManager.Instance.LogEvent("Crosspromotion_Update_Failed", parameters);
            }
            Debug.Log($"Crosspromotion check update error:{Json.Serialize(parameters)}");
        }

        public void LogUpdated(int old, int newVal)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"verion", "from_"+old+"to_"+newVal }
            };

            if (TelneDor.Services.Analystics.AnalysticManager.Instance)
            {
                TelneDor.Services.Analystics.AnalysticManager.Instance.LogEvent("Crosspromotion_Updated", parameters);
            }
        }

        public void LogClicked(CrosspromotionManifestItemState state, CrosspromotionType type)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "BundleId",state.Id },
                { "type", type.ToString() }
            };

            if (TelneDor.Services.Analystics.AnalysticManager.Instance)
            {
                TelneDor.Services.Analystics.AnalysticManager.Instance.LogEvent("Crosspromotion_Clicked", parameters);
            }
        }
        #endregion
    }
}
