/*
 * Wraps one manifest item with the textures loaded for it and the places where those textures can
 * be found. An item is valid only with a non-empty bundle id other than this app's own, and every
 * path or URL getter returns an empty string for an invalid item. Bundled copies are looked up
 * under StreamingAssets/Crosspromotion/<bundle id>, saved copies in a per-bundle folder under the
 * persistent data path, and remote copies at the manifest URLs. Crosspromotion and its queue items
 * fill the texture map through SetReady and read it through Cached, ReadyIcon and Icon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TelneDor.Utilities;

namespace TelneDor.Services.Promotion
{
	public class CrosspromotionManifestItemState
	{
		public enum Statu
		{
			Unknown,
			Downloding,
			Cached,
			Loading,
			Ready
		}

		private CrosspromotionManifestItem _item;

		/// <summary>
		/// Maps each resource type to its texture. SetReady ignores null, so an entry, once
		/// present, always holds a texture.
		/// </summary>
		private Dictionary<CrosspromotionResType, Texture2D> _resources = new Dictionary<CrosspromotionResType, Texture2D>();
		public CrosspromotionManifestItemState(CrosspromotionManifestItem item)
		{
			_item = item;
		}

		public bool NotInstalled
		{
			get
			{
				// Invalid items report false here, so GetPromotionIcons never returns them;
				// installation is checked through PackageManager by bundle id.
				return IsVaild && !PackageManager.IsPackageInstalled(_item.BundleId);
			}
		}

		public bool Cached(CrosspromotionResType resType)
		{
			return _resources.ContainsKey(resType) && _resources[resType] != null;
		}

		public bool IsVaild
		{
			get
			{
				// Excluding Application.identifier keeps the app from promoting itself even when
				// the manifest lists it.
				return _item != null && !string.IsNullOrEmpty(_item.BundleId) && _item.BundleId != Application.identifier;
			}
		}

		public string ContentIconFile
		{
			get
            {
                if (!IsVaild)
                {
                    return string.Empty;
                }
                return Path.Combine(Path.Combine(CrosspromotionData.Config.StreamingAssetsPath, _item.BundleId), _item.IconFileName);
            }
		}

		public string Id
		{
			get
			{
				return _item.BundleId;
			}
		}

		public string PersistentIconFile
		{
			get
            {
                if (!IsVaild)
                {
                    return string.Empty;
                }
				// Goes through CombineUnder, so a bundle id or file name that resolves outside the
				// persistent folder produces an empty path. The queue item's SetReady then skips
				// saving.
				return CombineUnder(CrosspromotionData.Config.PersistentFilePath, _item.BundleId, _item.IconFileName);
			}
		}

		public string ContentPromotionFile
		{
			get
            {
                if (!IsVaild || string.IsNullOrEmpty(_item.PromotionImageFileName))
                {
                    return string.Empty;
                }
                return Path.Combine(Path.Combine(CrosspromotionData.Config.StreamingAssetsPath, _item.BundleId), _item.PromotionImageFileName);
			}
		}

		public string PersistentPromotionFile
		{
			get
            {
                if (!IsVaild || string.IsNullOrEmpty(_item.PromotionImageFileName))
                {
                    return string.Empty;
                }
                return CombineUnder(CrosspromotionData.Config.PersistentFilePath, _item.BundleId, _item.PromotionImageFileName);
			}
		}

		public string RemoteIconFile
		{
			get
			{
                if (!IsVaild)
                {
                    return string.Empty;
                }
				return _item.IconUrl;
			}
		}

		public string RemotePromotionFile
		{
			get
			{
                if (!IsVaild)
                {
                    return string.Empty;
                }
				return _item.PromotionImageUrl;
			}
		}

		public bool ReadyIcon
		{
			get
			{
				return Cached(CrosspromotionResType.Icon);
			}
		}

		public Texture2D Icon
		{
			get
			{
				if (ReadyIcon)
				{
					return _resources[CrosspromotionResType.Icon];
				}
				return null;
			}
		}

		public void SetReady(CrosspromotionResType resType, Texture2D texture2D)
		{
			if (texture2D != null)
			{
				_resources[resType] = texture2D;
			}
		}

		/// <summary>
		/// Only the Icon type is mapped; any other type returns an empty URL.
		/// </summary>
		public string GetTextureUrl(CrosspromotionResType resType)
        {
            if (IsVaild)
            {
                switch (resType)
                {
                    case CrosspromotionResType.Icon:
                        return RemoteIconFile;
                }
            }
			return string.Empty;
		}

		/// <summary>
		/// Joins baseDir, bundleId and fileName, and returns the result only if its full path lies
		/// inside baseDir. The root gets exactly one trailing separator, so a sibling such as
		/// "/data/app2" does not match "/data/app". A file name like "../x.png", or a rooted name
		/// that Path.Combine keeps as is, resolves outside and gives an empty string. An empty
		/// baseDir is measured against the current directory.
		/// </summary>
		private static string CombineUnder(string baseDir, string bundleId, string fileName)
		{
			string path = Path.Combine(Path.Combine(baseDir, bundleId), fileName);
			string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal) ? path : string.Empty;
		}

		public string GetPersistentFilePath(CrosspromotionResType resType)
		{
			if (IsVaild)
			{
                switch (resType)
                {
                    case CrosspromotionResType.Icon:
                        return PersistentIconFile; 
                }
			}
			return string.Empty;
		}
	}
}
