/*
 * Parses a deserialized JSON object into a version number and a list of item entries. Entries
 * under "itemlist" that are null or are not JSON objects are skipped. IsValid, which
 * Crosspromotion checks before applying a server manifest and before running downloads, requires a
 * positive version and at least one parsed item.
 */
using TelneDor.Model;
using System;
using System.Collections.Generic;
namespace TelneDor.Services.Promotion
{
    public class CrosspromotionManifest
    {
        private int _version;

        private List<CrosspromotionManifestItem> _items;

        public CrosspromotionManifest(Dictionary<string, object> dict)
        {
            _version = dict.FetchInt("version", 0);
            _items = new List<CrosspromotionManifestItem>();
            if (dict.ContainsKey("itemlist"))
            {
                // An itemlist value that is not a list casts to null, which leaves the item list
                // empty and the manifest invalid.
                List<object> items = dict["itemlist"] as List<object>;
                if(items != null)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] != null)
                        {
                            Dictionary<string, object> itemDict = items[i] as Dictionary<string, object>;
                            if (itemDict != null)
                            {
                                _items.Add(new CrosspromotionManifestItem(itemDict));
                            }
                        }
                    }
                }
            }
        }

        public int Version
        {
            get
            {
                return _version;
            }
        }

        public List<CrosspromotionManifestItem> Items
        {
            get
            {
                return _items;
            }
        }

        public bool IsValid()
        {
            return _version > 0 && _items.Count > 0;
        }

        public void Setup()
        {

        }
    }
}
