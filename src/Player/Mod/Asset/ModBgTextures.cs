/*
 * Loads textures from App.Bundles by name and puts them onto a RawImage or a Material: either a
 * mod's icon, named by its ModInfo.IconName, or a background picked from an inspector list by an
 * AllModModelBgs value. Each public setter starts a coroutine on App.ModManager that calls
 * LoadAsset once per frame until it returns a texture and then assigns it. A null image or
 * material ends the coroutine at once, without loading anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Mod.Asset
{
    [System.Serializable]
    public class ModBgTextures
    {
        /// <summary>
        /// Indexed by the integer value of AllModModelBgs; an entry may be empty to mean that
        /// background has no texture.
        /// </summary>
        [SerializeField, UnityObjectPicker(typeof(Texture2D))] private List<string> _modIconBgNames;

        public void SetModUIIcon(RawImage image, ModItem mod)
        {
            App.ModManager.StartCoroutine(LoadModUIIcon(image, mod));
        }

        public void SetModUIBg(RawImage image, AllModModelBgs modModelBgs)
        {
            // Skips out-of-range or empty entries; e.g. with four names, an enum value of 4 or
            // more returns here and no coroutine starts.
            if ((int)modModelBgs >= _modIconBgNames.Count ||
                string.IsNullOrEmpty(_modIconBgNames[(int)modModelBgs]))
            {
                return;
            }

            App.ModManager.StartCoroutine(LoadModUIBg(image, (int)modModelBgs));
        }

        public void SetModModelIcon(Material material, ModItem mod)
        {
            App.ModManager.StartCoroutine(LoadModModelIcon(material, mod));
        }

        public void SetModModelBg(Material material, AllModModelBgs bgs)
        {
            if ((int)bgs >= _modIconBgNames.Count || string.IsNullOrEmpty(_modIconBgNames[(int)bgs]))
            {
                return;
            }

            App.ModManager.StartCoroutine(LoadModModelBg(material, (int)bgs));
        }

        private IEnumerator LoadModUIIcon(RawImage image, ModItem mod)
        {
            if (image != null)
            {
                Texture2D loadedTex = null;

                // Retries each frame with no attempt limit, and the texture is only assigned after
                // a non-null result comes back.
                while (loadedTex == null)
                {
                    loadedTex = App.Bundles.LoadAsset<Texture2D>(mod.ModInfo.IconName);

                    yield return null;
                }

                image.texture = loadedTex;
            }
        }

        private IEnumerator LoadModUIBg(RawImage image, int index)
        {
            if (image != null)
            {
                Texture2D loadedTex = null;

                while (loadedTex == null)
                {
                    loadedTex = App.Bundles.LoadAsset<Texture2D>(_modIconBgNames[index]);

                    yield return null;
                }

                image.texture = loadedTex;
            }
        }

        private IEnumerator LoadModModelIcon(Material material, ModItem modItem)
        {
            if (material != null)
            {
                Texture loadedTexture = null;

                while (loadedTexture == null)
                {
                    loadedTexture = App.Bundles.LoadAsset<Texture>(modItem.ModInfo.IconName);

                    yield return null;
                }

                material.mainTexture = loadedTexture;
            }
        }

        private IEnumerator LoadModModelBg(Material material, int index)
        {
            if (material != null)
            {
                Texture loadedTexture = null;

                while (loadedTexture == null)
                {
                    // Requests a Texture2D and stores it in a Texture variable, whereas
                    // LoadModModelIcon requests the plain Texture type.
                    loadedTexture = App.Bundles.LoadAsset<Texture2D>(_modIconBgNames[index]);

                    yield return null;
                }

                material.mainTexture = loadedTexture;
            }
        }
    }
}
