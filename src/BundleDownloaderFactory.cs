/*
 * Builds downloaders from the shared Bundles, each for a single bundle. The bundle name comes from
 * a weapon's name, a region's locked-image name, or is passed in directly, using the prefixes in
 * BundleNames.
 */
using TelneDor.Core.AssetBundles;

public class BundleDownloaderFactory {
	private readonly Bundles _bundles;

	public BundleDownloaderFactory(Bundles bundles) {
		_bundles = bundles;
	}

	public CompositeBundleDownloader CreateWeaponTextureDownloader(WeaponDatas.WeaponData weapon) {
		// Each downloader wraps a one-element array holding whatever GetBundle returns for the
		// derived name.
		return new CompositeBundleDownloader(_bundles, new[] { _bundles.GetBundle(BundleNames.WeaponTexture(weapon.Name)) });
	}

	public CompositeBundleDownloader CreateImageLockedTextureDownloader(RegionData region) {
		return new CompositeBundleDownloader(_bundles, new[] { _bundles.GetBundle(BundleNames.ImageLockedTexture(region.ImageLockedName)) });
	}

	public CompositeBundleDownloader CreateTextureDownloader(string bundleName) {
		return new CompositeBundleDownloader(_bundles, new[] { _bundles.GetBundle(bundleName) });
	}
}
