/*
 * Reads one promoted app's fields from a JSON object, giving each field string.Empty as its
 * default. From these it derives the file names of the icon and the promotion image and, when
 * needed, the bundle id. Crosspromotion uses the bundle id to tell items apart and to build store
 * links, and uses the file names to look for bundled and saved copies of the images.
 */
using TelneDor.Model;
using System.Collections.Generic;
using UnityEngine;

namespace TelneDor.Services.Promotion
{
    public class CrosspromotionManifestItem
    {
        private string _bundleId;
        private string _iconText;
        private string _iconUrl;
        private string _lang;
        private string _name;
        private string _platform;
        private string _promotionImageUrl;
        private string _promotionText;
        private string _storeUrl;
        private string _iconFileName;
        private string _promotionImageFileName;
        public CrosspromotionManifestItem(Dictionary<string, object> data)
        {
            _bundleId = data.FetchString("bundleid", string.Empty);
            _iconText = data.FetchString("icontext", string.Empty);
            _iconUrl = data.FetchString("iconurl", string.Empty);
            _lang = data.FetchString("lang", string.Empty);
            _name = data.FetchString("name", string.Empty);
            _platform = data.FetchString("platform", string.Empty);
            _promotionImageUrl = data.FetchString("promotionimageurl", string.Empty);
            _promotionText = data.FetchString("promotiontext", string.Empty);
            _storeUrl = data.FetchString("url", string.Empty);

            // The file name is the text after the last "/": a URL ending in "/icons/app.png" gives
            // "app.png". A URL with no "/" gives -1 plus 1, so the whole string is used. With an
            // empty URL the file name stays null.
            if (!string.IsNullOrEmpty(_iconUrl))
            {
                int iconLast = _iconUrl.LastIndexOf("/") + 1;
                if (iconLast > -1)
                {
                    _iconFileName = _iconUrl.Substring(iconLast);
                }
            }

            // Applies the same rule to the promotion image. Its file name stays null when
            // promotionimageurl is missing, and the state's promotion paths check for that.
            if (!string.IsNullOrEmpty(_promotionImageUrl))
            {
                int promotionLast = _promotionImageUrl.LastIndexOf("/") + 1;
                if (promotionLast > -1)
                {
                    _promotionImageFileName = _promotionImageUrl.Substring(promotionLast);
                }
            }

            // With no explicit bundleid, the id comes from the store URL: a non-http value is used
            // as is, otherwise the text between the first "=" and the next "&" is used.
            if (string.IsNullOrEmpty(_bundleId) && !string.IsNullOrEmpty(_storeUrl))
            {
                if (!_storeUrl.StartsWith("http"))
                {
                    _bundleId = _storeUrl;
                }
                else
                {
                    // For a store URL ending in "details?id=com.sample.app&hl=en", start points
                    // just past the first "=" and end at the following "&", giving
                    // "com.sample.app". Without a later "&", the rest of the string is taken.
                    var start = _storeUrl.IndexOf('=') + 1;
                    var end = _storeUrl.IndexOf("&", start);
                    // With no "=", IndexOf returns -1 and start is 0, so the id is not set and the
                    // state treats the item as invalid.
                    if (start != 0)
                    {
                        _bundleId = _storeUrl.Substring(start, end == -1 ? _storeUrl.Length - start : end - start);
                    }
                }
            }
        }

        public string BundleId
        {
            get
            {
                return _bundleId;
            }
        }

        public string IconText
        {
            get
            {
                return _iconText;
            }
        }

        public string IconUrl
        {
            get
            {
                return _iconUrl;
            }
        }

        public string Lang
        {
            get
            {
                return _lang;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Platform
        {
            get
            {
                return _platform;
            }
        }

        public string PromotionImageUrl
        {
            get
            {
                return _promotionImageUrl;
            }
        }

        public string PromotionText
        {
            get
            {
                return _promotionText;
            }
        }

        public string StoreUrl
        {
            get
            {
                return _storeUrl;
            }
        }

        public string IconFileName
        {
            get
            {
                return _iconFileName;
            }
        }

        public string PromotionImageFileName
        {
            get
            {
                return _promotionImageFileName;
            }
        }

        public void Setup()
        {

        }
    }
}
