/// <summary>
/// Maps asset names to bundle names by adding a fixed category prefix; for example, the weapon name
/// Rifle becomes "weapon-texture-Rifle".
/// </summary>
public static class BundleNames {
    public static string PopupBundle(string popupName) {
        return "popup-bundle-" + popupName;
    }

    public static string WeaponTexture(string weaponName) {
        return "weapon-texture-" + weaponName;
    }

    public static string ImageLockedTexture(string imageName) {
        return "region-image-locked-" + imageName;
    }

    public static string AudioClipsBundle(string name) {
        return "audio-clip-bundle-" + name;
    }

    public static string FontBundle(string name) {
        return "font-bundle-" + name;
    }

}
