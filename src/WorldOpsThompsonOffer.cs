/*
 * Takes part in saving as an ISaveable, writing an empty SaveObject and reading back no state.
 */
using TelneDor.Core;
using UnityEngine;

public class WorldOpsThompsonOffer : ISaveable
{
    public void DisableOffer()
    {
    }

    public SaveValue Save(SaveDocument document)
    {
        return new SaveObject();
    }

    public void Load(SaveValue saveValue, SaveDocument document)
    {
    }
}
